/*
 * Main builds an Avalonia app from App with platform detection and Warning-level trace logging,
 * then runs it under the classic desktop lifetime with the command-line arguments.
 */
using System;
using Avalonia;
using Avalonia.Logging;
using Avalonia.Platform;
using RFCoordinator.Models;

namespace RFCoordinator;

internal class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp()
        .StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp()
    {
        try
        {
            if (AppData.OurOperatingSystemType == OperatingSystemType.WinNT)
            {
            }
            else if (AppData.OurOperatingSystemType == OperatingSystemType.OSX)
            {
            }
        }
        catch
        {
            throw;
        }

        // Reading the Assembly of CartesianChart loads the LiveCharts Avalonia assembly before the
        // application is built.
        GC.KeepAlive(typeof(LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart).Assembly);

        return AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .LogToTrace(LogEventLevel.Warning);
    }
}

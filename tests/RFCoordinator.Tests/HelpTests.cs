/*
 * Headless UI tests of the help features. The update check reads the version file at the URL in
 * RFCOORDINATOR_VERSION_URL and shows the version it finds. The About box shows the app version,
 * the driver status and the analyzer serial.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using Xunit;

namespace RFCoordinator.Tests
{
    public class HelpTests
    {
        private static async Task<string> CheckLatestVersion(string url)
        {
            // The URL is set before the version window opens and cleared at the end, so no other
            // test inherits it.
            Environment.SetEnvironmentVariable("RFCOORDINATOR_VERSION_URL", url);
            AppData.OurDataContext.CheckForUpdates();
            var window = AppData.m_VersionWindow;
            var btnCheck = window.FindControl<Button>("BtnCheck");

            btnCheck.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            // The check is awaited by polling while the button stays disabled, giving up after 100
            // waits of 100 ms, about ten seconds.
            for (int i = 0; i < 100 && btnCheck.IsEnabled; i++)
                await Task.Delay(100);

            string latest = window.FindControl<TextBlock>("LatestVersionTextBlock").Text;
            window.FindControl<Button>("BtnCancel").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Environment.SetEnvironmentVariable("RFCOORDINATOR_VERSION_URL", null);
            return latest;
        }

        [AvaloniaFact]
        public async Task CheckForUpdatesReadsTheVersionFileOfTheSetting()
        {
            Assert.NotNull(TestApp.MainWindow);
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "RFCoordinator-Version.xml");
            File.WriteAllText(file, "<theapp><name>RFCoordinator</name><version>2.03.4</version></theapp>");

            Assert.Equal("2.3.4", await CheckLatestVersion(new Uri(file).AbsoluteUri));
            Assert.Equal("0.0.0.0", await CheckLatestVersion(new Uri(file + ".missing").AbsoluteUri));
        }

        [AvaloniaFact]
        public async Task AboutBoxShowsVersionDriversAndAnalyzerSerial()
        {
            Assert.NotNull(TestApp.MainWindow);
            AppData.VersionNumber = typeof(App).Assembly.GetName().Version.ToString();
            Assert.True(await Support.OnLoadRfeModule());

            AppData.OurDataContext.AboutCommand();
            var about = AppData.m_AboutBox;

            Assert.Equal($"Version: {AppData.VersionNumber}", about.FindControl<Label>("lblVersion").Content);
            // Both driver lines expect NONE, which holds only where USBSerialDriver finds no
            // cp210x module, as on any system other than Linux.
            Assert.Equal("Installed USB-Serial Driver:  NONE", about.FindControl<TextBlock>("txtDriverInstalled").Text);
            Assert.Equal("Loaded USB-Serial Driver:  NONE", about.FindControl<TextBlock>("txtDriverLoaded").Text);
            Assert.Equal($"Device S/N:  {Support.OurRfExplorer.SerialNumber}", about.FindControl<TextBlock>("txtDeviceSerial").Text);

            about.FindControl<Button>("btnExit").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Assert.False(about.IsVisible);
        }
    }
}

using Avalonia;
using Avalonia.Headless;
using Avalonia.Threading;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using RFCoordinator.ViewModels;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(RFCoordinator.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RFCoordinator.Tests
{
    /// <summary>
    /// The real App on Avalonia's headless platform, drawn with Skia, and the one main window
    /// that the program's static state allows, opened as App opens it.
    /// </summary>
    public static class TestApp
    {
        public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
            .UseSkia()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

        private static MainWindow _mainWindow;

        public static MainWindow MainWindow
        {
            get
            {
                if (_mainWindow == null)
                {
                    _mainWindow = new MainWindow();
                    MainWindowViewModel._ourMainWindow = _mainWindow;
                    AppData.m_MainWindow = _mainWindow;
                    _mainWindow.Show();
                    Dispatcher.UIThread.RunJobs();
                }
                return _mainWindow;
            }
        }

        public static ControlPanel ControlPanel => MainWindowViewModel._ourControlPanel;
    }
}

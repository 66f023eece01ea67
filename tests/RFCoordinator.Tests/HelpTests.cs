using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using RFCoordinator.Models;
using Xunit;

namespace RFCoordinator.Tests
{
    public class HelpTests
    {
        private static async Task<string> CheckLatestVersion(string url)
        {
            Environment.SetEnvironmentVariable("RFCOORDINATOR_VERSION_URL", url);
            AppData.OurDataContext.CheckForUpdates();
            var window = AppData.m_VersionWindow;
            var btnCheck = window.FindControl<Button>("BtnCheck");

            btnCheck.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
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
            Assert.Equal("", await CheckLatestVersion(new Uri(file + ".missing").AbsoluteUri));
        }
    }
}

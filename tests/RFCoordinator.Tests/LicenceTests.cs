/*
 * Checks licence handling. The composed licence-key folder and file paths must lie under the
 * user's application-data folder. MyLicensing.HandleRegistration must refuse both trial and full
 * builds when the key files hold only the text "key" and an empty JSON object, and, with no
 * licence file, must open a licence window naming the serial number and the folder. The control
 * panel's Start button must do nothing while the app is unregistered.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using Xunit;

namespace RFCoordinator.Tests
{
    public class LicenceTests
    {
        [AvaloniaFact]
        public async Task LicenceServerRefusesTrialAndLicensedDevice()
        {
            // The composer fills the folder and the three file paths through ref, and each file
            // must sit directly in that folder.
            Avalonia.Common.PersistedLicenseKey.ComposePersistedLicenseKeyFolderAndFiles("RFCoordinator", ref AppData.LicenseKeyFolder, ref AppData.Filename_LIC, ref AppData.Filename_INFO, ref AppData.Filename_DEBUG);
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppData.LicenseKeyFolder);
            Assert.All(new[] { AppData.Filename_LIC, AppData.Filename_INFO, AppData.Filename_DEBUG },
                f => Assert.Equal(AppData.LicenseKeyFolder, Path.GetDirectoryName(f)));

            // Points both licence files into a new temporary folder so that the real files are
            // neither read nor changed.
            string dir = Directory.CreateTempSubdirectory().FullName;
            AppData.Filename_LIC = Path.Combine(dir, "RFCoordinator.lic");
            AppData.Filename_INFO = Path.Combine(dir, "RFCoordinator.json");
            File.WriteAllText(AppData.Filename_LIC, "key");
            File.WriteAllText(AppData.Filename_INFO, "{}");
            var splash = new SplashScreen();
            splash.Show();

            // Runs once as a trial with TrialUnlocked status and once as a full build with
            // NotRegistered status. Each result is disposed by using, and neither run may end
            // registered.
            foreach (bool trial in new[] { true, false })
            {
                AppData.IsTrialVersion = trial;
                AppData.RegistrationStatus = trial ? RegistrationStatus.TrialUnlocked : RegistrationStatus.NotRegistered;
                using (var foo = await MyLicensing.HandleRegistration(splash))
                {
                    Assert.False(foo.Result);
                }
                Assert.NotEqual(RegistrationStatus.IsRegistered, AppData.RegistrationStatus);
            }

            // No trial and no licence files: the licence window names the serial and the folder.
            File.Delete(AppData.Filename_LIC);
            AppData.IsTrialVersion = false;
            AppData.LicenseKeyFolder = dir;
            Device.SerialNumber = "SN-TEST";
            // Not awaited yet: RunJobs lets it open the licence window, and the task only
            // completes after that window is closed below.
            var registration = MyLicensing.HandleRegistration(splash);
            Dispatcher.UIThread.RunJobs();
            var texts = AppData.m_LicenseWindow.GetLogicalDescendants().OfType<TextBlock>();
            Assert.Contains(texts, t => t.Text == "SN-TEST");
            Assert.Contains(texts, t => t.Text == dir);
            AppData.m_LicenseWindow.Close();
            Assert.False((await registration).Result);
            splash.Close();
        }

        [AvaloniaFact]
        public void ControlPanelButtonDoesNothingUntilRegistered()
        {
            Assert.NotNull(TestApp.MainWindow);
            var panel = TestApp.ControlPanel;
            // With NotRegistered status, the raised click must leave Start shown, Stop hidden and
            // the app stopped.
            AppData.RegistrationStatus = RegistrationStatus.NotRegistered;
            var btnStart = panel.FindControl<Button>("btnStart");

            btnStart.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();

            Assert.True(btnStart.IsVisible);
            Assert.False(panel.FindControl<Button>("btnStop").IsVisible);
            Assert.Equal(AppState.IsStopped, AppData.OurAppState);
        }
    }
}

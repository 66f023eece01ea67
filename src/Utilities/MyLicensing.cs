using System.IO;
using System.Threading.Tasks;
using Avalonia.Common;
using RFCoordinator.Models;
using RFCoordinator.Views;

namespace RFCoordinator.Utilities
{
    public static class MyLicensing
    {
        /// <summary>
        /// Asks the licence server whether this device's serial holds a licence, or in trial mode a
        /// trial launch; only a yes registers the application. Without trial and without licence
        /// files, the licence window is shown over the splash until it is closed.
        /// </summary>
        public static async Task<MainWindow.Foo> HandleRegistration(SplashScreen splash)
        {
            var foo = new MainWindow.Foo();

            if (!AppData.IsTrialVersion && (!File.Exists(AppData.Filename_LIC) || !File.Exists(AppData.Filename_INFO)))
            {
                var w = new LicenseWindow { DataContext = AppData.m_LicenseViewModel };
                AppData.m_LicenseWindow = w;
                await w.ShowDialog(splash);
                return foo;
            }

            foo.Result = await Licensor.IsRegistered(Device.SerialNumber, AppData.IsTrialVersion, AppData.Filename_LIC, AppData.Filename_INFO);
            if (foo.Result)
            {
                AppData.RegistrationStatus = RegistrationStatus.IsRegistered;
            }
            return foo;
        }
    }
}

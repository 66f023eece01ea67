using System.Threading.Tasks;
using RFCoordinator.Views;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// TODO(licence issue).
    /// </summary>
    public static class MyLicensing
    {
        public static Task<MainWindow.Foo> HandleRegistration(SplashScreen splash)
        {
            return Task.FromResult(new MainWindow.Foo());
        }
    }
}

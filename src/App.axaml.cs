/*
 * Starts the desktop app: it creates the shared view models and the main window, stores them in
 * AppData, then checks the RF Explorer module, the license files and the device's sweep setup
 * before finishing framework startup. Each step is awaited in order. A failed check shows a
 * message and returns early, often after closing all windows, so the base call at the end is
 * reached only for a non-desktop lifetime or when every step succeeds. Exceptions in the
 * registration stage close the windows; other exceptions are only reported.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Diagnostics;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Data;
using Avalonia.Input;

using Avalonia.Platform;

using RFCoordinator.ViewModels;
using RFCoordinator.Views;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Controls;

using Avalonia.Controls;
using Avalonia.Layout;


namespace RFCoordinator
{
    public class App : Avalonia.Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Being async void, this can't be awaited by its caller, so each await hands control back
        /// to the UI loop while the main window is already visible.
        /// </summary>
        public override async void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                try
                {
                    AppData.VersionNumber = Assembly.GetEntryAssembly()?.GetName().Version.ToString();

                    AppData.m_AboutViewModel = new AboutViewModel();
                    AppData.m_ConnectViewModel = new ConnectViewModel();
                    AppData.m_LicenseViewModel = new LicenseViewModel();
                    AppData.m_SerialViewModel = new SerialViewModel();
                    AppData.m_VersionViewModel = new VersionViewModel();

                    AppData.m_Desktop = desktop;

                    var splashScreenVM = new SplashScreenViewModel();
                    desktop.MainWindow = new MainWindow();
                    DataContext = new MainWindowViewModel();

                    // The window is kept both in this static field and in AppData so other code
                    // can reach it without going through the lifetime.
                    MainWindowViewModel._ourMainWindow = (MainWindow)desktop.MainWindow;

                    AppData.m_MainWindow = (MainWindow)desktop.MainWindow;
                    desktop.MainWindow.Show();

                    IntermodCalculator.OnLoadModule();

                    // The result is stored for later use by other code; detection happens once
                    // here at startup.
                    AppData.OurOperatingSystemType = GetOperatingSystemType();

                    // When the module fails to load, only a test connection is run and the method
                    // returns, so the rest of startup and the base call are skipped.
                    if (false == await Support.OnLoadRfeModule())
                    {
                        await Support.OnTestConnect();
                        return;
                    }

                    // Fills the folder and the three file paths by ref; this must run before the
                    // File.Exists checks below, which read those fields.
                    Avalonia.Common.PersistedLicenseKey.ComposePersistedLicenseKeyFolderAndFiles("RFCoordinator", ref AppData.LicenseKeyFolder, ref AppData.Filename_LIC, ref AppData.Filename_INFO, ref AppData.Filename_DEBUG);

                    var exists_lic_file = File.Exists(AppData.Filename_LIC);
                    var exists_info_file = File.Exists(AppData.Filename_INFO);
                    var exists_debug_file = File.Exists(AppData.Filename_DEBUG);

                    // With a debugger attached, the process exits with code -1 unless the debug
                    // file exists.
                    if (Debugger.IsAttached && !exists_debug_file)
                    {
                        Environment.Exit(-1);
                        return;
                    }

                    // Stays false when both files exist or when the user answers no; either way
                    // startup goes on to registration.
                    AppData.IsTrialVersion = false;

                    if (!exists_lic_file || !exists_info_file)
                    {
                        string msg = $"Would you like to evaluate a Trial version of RFCoordinator?  The Trial version allows 3 launches of the application per RF Explorer device (i.e. serial number)?.\n\nOn the other hand, if you have a license key for RFCoordinator then press the 'NO' button.";

                        bool yes = await Utilities.MyMessageBox.ShowSimpleYesNo("TRIAL MODE", msg);
                        if (yes)
                        {
                            AppData.IsTrialVersion = true;
                            AppData.RegistrationStatus = RegistrationStatus.TrialUnlocked;
                        }
                    }

                    // The splash uses the view model built earlier, so the messages set below show
                    // in this window.
                    var splashScreen = new SplashScreen
                    {
                        DataContext = splashScreenVM
                    };

                    splashScreen.Show();

                    splashScreenVM.SplashMessage = "Searching for an RF Explorer device...";
                    await Task.Delay(millisecondsDelay: 1000);

                    splashScreenVM.SplashMessage = $"Found {Device.RadioModule} -- connecting to device...";
                    await Task.Delay(millisecondsDelay: 2000);

                    splashScreenVM.SplashMessage = $"Loading IMD module...";
                    IntermodCalculator.OnLoadModule();
                    // If this token is cancelled, the delay throws, and the outer catch reports it
                    // and returns without closing any windows.
                    await Task.Delay(millisecondsDelay: 2000, cancellationToken: splashScreenVM.CancellationToken);

                    splashScreenVM.SplashMessage = $"Validating registration...";
                    await Task.Delay(millisecondsDelay: 2000, cancellationToken: splashScreenVM.CancellationToken);

                    // The frequency set is generated and the panel refreshed before the sweep
                    // check, so the UI is filled even if that check then closes everything.
                    MainWindowViewModel._ourControlPanel.OnGenerateFrequencySet();
                    MainWindowViewModel._ourControlPanel.UpdateControlPanelUI();

                    // Any count other than 112, for example 224, shows an error naming that count
                    // and closes all windows.
                    if (112 != Device.SweepPoints)
                    {
                        await Support.ErrorMessage_RFExplorer_InvalidSweepSteps((int)Device.SweepPoints);

                        Support.CloseAllWindows();
                        return;
                    }
                    try
                    {
                        // Call handler and take action on foo.Result
                        using (var foo = await MyLicensing.HandleRegistration(splashScreen))
                        {
                            // The splash closes as soon as registration returns, before any result
                            // message is shown.
                            splashScreen.Close();

                            // True shows success and falls through to the base call; false closes
                            // all windows and returns.
                            if (foo.Result)
                            {
                                await Utilities.MyMessageBox.ShowSimple("SUCCESS", "Registration succeeded...                                          ");
                            }
                            else if (foo.Result == false)
                            {
                                await Utilities.MyMessageBox.ShowSimple("FAIL", "Registration failed...                                          ");

                                Support.CloseAllWindows();
                                return;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The file and line helpers give the report its location, next to the
                        // exception message.
                        Utilities.Support.MyException(Utilities.Support.__FILE__(), Utilities.Support.__LINE__(), e.Message);

                        Support.CloseAllWindows();
                        return;
                    }
                }
                catch (Exception e)
                {
                    Utilities.Support.MyException(Utilities.Support.__FILE__(), Utilities.Support.__LINE__(), e.Message);
                    return;
                }
            }

            base.OnFrameworkInitializationCompleted();
            return;
        }

        /// <summary>
        /// Reads the OS from the .NET runtime.
        /// </summary>
        static OperatingSystemType GetOperatingSystemType()
        {
            // Checks Windows first, then macOS, then Linux, and falls back to Unknown when none of
            // them match.
            return OperatingSystem.IsWindows() ? OperatingSystemType.WinNT : OperatingSystem.IsMacOS() ? OperatingSystemType.OSX : OperatingSystem.IsLinux() ? OperatingSystemType.Linux : OperatingSystemType.Unknown;
        }

    }
}

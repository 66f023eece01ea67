/*
 * Holds the application's shared state as static fields that the windows, licensing and scan code
 * read and write directly, with no locking or change notification. The enums give the states those
 * fields can take, and the window and view model fields stay null until the code that opens them
 * assigns them.
 */
using Avalonia.Controls.ApplicationLifetimes;
using RFCoordinator.ViewModels;
using RFCoordinator.Views;

namespace RFCoordinator.Models
{
    public enum AppState { IsStopped, IsRunning }

    public enum enumVersionStatus { None, Exit }

    public enum RegistrationStatus { NotRegistered, TrialUnlocked, IsRegistered }

    public enum OperatingSystemType { Unknown, WinNT, Linux, OSX }

    /// <summary>
    /// State shared by the whole application: its windows, view models, licence files and flags.
    /// </summary>
    public static class AppData
    {
        public static string VersionNumber;
        public static OperatingSystemType OurOperatingSystemType;
        /// <summary>
        /// HandleRegistration sets this to IsRegistered when the licence check answers yes;
        /// otherwise it keeps its value.
        /// </summary>
        public static RegistrationStatus RegistrationStatus = RegistrationStatus.NotRegistered;
        public static AppState OurAppState = AppState.IsStopped;
        public static enumVersionStatus VersionStatus;
        public static int SerialStatus = -1;

        public static bool IsTrialVersion;
        public static bool IsAppExiting;
        /// <summary>
        /// OnStartScan sets this and OnStopScan clears it. The scan loop checks it before and after
        /// each sweep, so clearing it drops a sub-scan that is still being swept.
        /// </summary>
        public static bool IsPermittedToScan;
        public static bool EnableCrosshairs;

        // Passed by ref to the licensing library, which composes them.
        public static string LicenseKeyFolder = "";
        public static string Filename_LIC = "";
        public static string Filename_INFO = "";
        public static string Filename_DEBUG = "";

        public static IClassicDesktopStyleApplicationLifetime m_Desktop;
        public static MainWindow m_MainWindow;
        public static MainWindowViewModel OurDataContext;

        public static AboutBox m_AboutBox;
        public static ConnectWindow m_ConnectWindow;
        public static LicenseWindow m_LicenseWindow;
        public static SerialWindow m_SerialWindow;
        public static VersionWindow m_VersionWindow;

        public static AboutViewModel m_AboutViewModel;
        public static ConnectViewModel m_ConnectViewModel;
        public static LicenseViewModel m_LicenseViewModel;
        public static SerialViewModel m_SerialViewModel;
        public static VersionViewModel m_VersionViewModel;
    }
}

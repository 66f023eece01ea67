/*
 * The main window's view model. The first instance constructed registers itself as
 * AppData.OurDataContext and creates the shared Monitored object when none exists yet. It holds
 * observable fields that the view binds to. The settings-panel fields take their starting values
 * from Settings and Device when the instance is built. Button handlers pass the work to the static
 * Imports methods. The event methods open secondary windows, give each one its AppData view model
 * as DataContext, and store the window in AppData.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using ImdSharp;
using System;
using System.Threading.Tasks;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using RFCoordinator.Controls;

namespace RFCoordinator.ViewModels;

public partial class MainWindowViewModel : ObservableObject
{
    #region Constructor

    /// <summary>
    /// This static flag is shared by all instances, so only the first view model constructed
    /// becomes AppData.OurDataContext. Later instances leave that reference unchanged.
    /// </summary>
    private static bool m_bIsFirstTime_MainWindowViewModel = true;
    public MainWindowViewModel()
    {
        if (m_bIsFirstTime_MainWindowViewModel)
        {
            m_bIsFirstTime_MainWindowViewModel = false;
            AppData.OurDataContext = this;
        }

        // A Monitored is created only when both Monitored.OurTableItems and the static
        // _ourMonitored are null. If either one already exists, the constructor creates nothing,
        // and the existing object is reused across instances.
        if ((null == Monitored.OurTableItems) && (null == _ourMonitored))
        {
            _ourMonitored = new Monitored();
        }
    }

    #endregion Constructor

    #region Globals

    /// <summary>
    /// These static references are shared by every instance and can be assigned by any code, so
    /// each one holds the most recent object set by whoever assigned it last.
    /// </summary>
    public static Window? _ourMainWindow { get; set; }
    public static ControlPanel? _ourControlPanel { get; set; }
    public static UserControl? _ourMonitoredListBox { get; set; }
    public static ItemsControl? _ourListBox { get; set; }

    public static Monitored? _ourMonitored { get; set; }

    #endregion Globals

    #region Observables

    // THESE ARE DIRECTLY BOUND (may well be set by code)

    [ObservableProperty]
    private string _boldTitle = "Smart RFCoordinator";

    [ObservableProperty]
    private string _regularTitle = "-- RF SPECTRUM & INTERMODULATION ANALYZER";

    [ObservableProperty]
    private bool _channelConfigurationListIsOpen = true;

    [ObservableProperty]
    private bool _radioUseCurrentFrequencySet;

    [ObservableProperty]
    private bool _radioGenerateFrequencySet = true;

    [ObservableProperty]
    private bool _radioImportFrequencySet;

    [ObservableProperty]
    private bool _isEnabledOnGenerate;

    [ObservableProperty]
    private bool _lockFrequencySet;

    [ObservableProperty]
    private bool _unlockFrequencySet = true;

    [ObservableProperty]
    private string _countFrequencySet = "Frequency Set: 0";

    [ObservableProperty]
    private string _countReserved = "Reserved Freqs: 0";

    [ObservableProperty]
    private string _countChannelBands = "Channel Bands: 0";

    [ObservableProperty]
    private string _countLockoutBands = "Lockout Bands: 0";

    // THESE ARE THE SettingsPanel() ENTRIES

    #region Settings Panel

    [ObservableProperty]
    private string _startFreqMHzUi = Settings.CurrentStartFreqMHz.ToString()!;

    [ObservableProperty]
    private string _stopFreqMHzUi = Settings.CurrentStopFreqMHz.ToString()!;

    [ObservableProperty]
    private string _thresholdDbmUi = Settings.CurrentThresholdDBM.ToString()!;

    /// <summary>
    /// The null-forgiving operator only silences the compiler warning. If Device.SerialNumber is
    /// null at construction, this field holds null.
    /// </summary>
    [ObservableProperty]
    private string _serialNumberUi = Device.SerialNumber!;

    [ObservableProperty]
    private string _radioModuleUi = Device.RadioModule!;

    [ObservableProperty]
    private double? _minStartFreqMHzUi = Device.MinFrequencyMHz;

    [ObservableProperty]
    private double? _maxStartFreqMHzUi = Device.MaxFrequencyMHz;

    [ObservableProperty]
    private double? _minStopFreqMHzUi = Device.MinFrequencyMHz;

    [ObservableProperty]
    private double? _maxStopFreqMHzUi = Device.MaxFrequencyMHz;

    /// <summary>
    /// The cast truncates toward zero before one is added. For example, a minimum of -120.7 becomes
    /// -120, and then -119, so the lowest threshold the UI offers is just above the stored minimum.
    /// </summary>
    [ObservableProperty]
    private int? _minThresholdDbmUi = (int)Settings.MinThresholdDBM.Value + 1;

    [ObservableProperty]
    private int? _maxThresholdDbmUi = (int)Settings.MaxThresholdDBM.Value;

    #endregion // Settings Panel

    #endregion Observables

    #region Button Handler Code-behind

    /// <summary>
    /// Because this is async void, control returns to the view at the first await. Any exception
    /// from Imports surfaces on the synchronization context instead of reaching the caller. The
    /// other handlers below behave the same way.
    /// </summary>
    public async void ImportReservedFreqs()
    {
        await Imports.ImportReservedFrequencies();
    }

    public async void ImportChannelBands()
    {
        await Imports.ImportChannelBands();
    }

    public async void ImportLockoutBands()
    {
        await Imports.ImportLockoutBands();
    }

    public async void ExportSpectrumTrace()
    {
        await Imports.ExportSpectrumTrace();
    }

    public async void ExportFrequencySet()
    {
        await Imports.ExportFrequencySet();
    }

    public async void ImportSmartFreqSet()
    {
        await Imports.ImportFrequencySet();
    }

    public async void OnExit()
    {
        Support.CloseAllWindows();
    }

    public async void RemoveReservedFreqs()
    {
        await Imports.RemoveReservedFrequencies();
    }

    public async void RemoveChannelBands()
    {
        await Imports.RemoveChannelBands();
    }

    public async void RemoveLockoutBands()
    {
        await Imports.RemoveLockoutBands();
    }

    public async void OnlineDocumentation()
    {
        OpenBrowser("https://docs.example/RFCoordinator/RFCoordinator.htm");
    }

    public void CheckForUpdates()
    {
        OnCheckVersion();
    }

    public void AboutCommand()
    {
        OnAboutBox();
    }

    #endregion // Button Handler Code-behind

    #region Events

    /// <summary>
    /// A new AboutBox is created on each call, and it replaces the reference held in AppData. Every
    /// window opened this way shares the same AboutViewModel, and Show does not block.
    /// </summary>
    public void OnAboutBox()
    {
        var w = new AboutBox();
        AppData.m_AboutBox = w;

        w.DataContext = AppData.m_AboutViewModel;

        w.Show();
    }

    public void OnCheckVersion()
    {
        var w = new VersionWindow();
        AppData.m_VersionWindow = w;

        w.DataContext = AppData.m_VersionViewModel;

        w.Show();
    }

    /// <summary>
    /// SerialStatus is set to -1 before the window is shown, so a value left over from an earlier
    /// run cannot end the wait at once. The loop then checks once a second. The method completes
    /// only after other code changes SerialStatus, and it keeps waiting for as long as the value
    /// stays at -1.
    /// </summary>
    public async void OnTestSerial()
    {
        var w = new SerialWindow();
        AppData.m_SerialWindow = w;
        w.DataContext = AppData.m_SerialViewModel;

        AppData.SerialStatus = -1;

        w.Show();

        do
        {
            await Task.Delay(1000);
        } while (AppData.SerialStatus == -1);
    }

    /// <summary>
    /// The launcher is chosen by operating system. On Windows, shell execute opens the URL with its
    /// default handler. Linux uses xdg-open and macOS uses open. On any other platform, nothing is
    /// started.
    /// </summary>
    public static void OpenBrowser(string url)
    {
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
        {
            System.Diagnostics.Process.Start("xdg-open", url);
        }
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
        {
            System.Diagnostics.Process.Start("open", url);
        }
    }
    #endregion // Events
}

/*
 * Lets the user set a scan's start and stop frequencies and threshold, start and stop the scan,
 * and generate and view ranked frequency sets built from an IntermodCalculator's candidates. The
 * constructor loads the XAML and caches named controls into fields, which the other methods then
 * read and restyle. It also publishes the instance through MainWindowViewModel._ourControlPanel.
 * Lost-focus and change handlers write into static Settings values, and from there
 * OnGenerateFrequencySet runs the calculator, keeps the result in smartImdFreeTxs, and rebuilds
 * the shared MHz lists, count labels, rows and chart. btn_OnClick dispatches every button by its
 * name, but only once AppData reports the app as registered; while gen lock is set, regeneration
 * is skipped and the Generate button is greyed and ignores the pointer.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ImdSharp;
using LiveChartsCore.SkiaSharpView.Avalonia;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.ViewModels;
using static RFCoordinator.Models.Monitored;
using static RFCoordinator.Models.Intermod;


namespace RFCoordinator.Controls;

public partial class ControlPanel : UserControl
{

    /// <summary>
    /// Result of the last successful generation. It is null until OnGenerateFrequencySet first gets
    /// past its error checks, and it is left unchanged when a later generation fails or is skipped
    /// by gen lock.
    /// </summary>
    private SmartImdFreeTxs smartImdFreeTxs;

    /// <summary>
    /// These control fields are filled once by FindControl in the constructor; every method that
    /// uses them assumes the names in the XAML matched, since a missing name leaves the field null.
    /// </summary>
    Button _btnStart { get; set; }
    Button _btnStop  { get; set; }

    NumericUpDown _numStartFreq { get; set; }
    NumericUpDown _numStopFreq  { get; set; }
    NumericUpDown _numThreshold { get; set; }

    CheckBox _chkGenLock { get; set; }
    Button _btnGenerate  { get; set; }

    Button _btnShowFrequencySet  { get; set; }
    Button _btnShowReservedFreqs { get; set; }
    Button _btnShowChannelBands  { get; set; }
    Button _btnShowLockoutBands  { get; set; }

    Label  _lblCountFrequencySet  { get; set; }
    Label  _lblCountReservedFreqs { get; set; }
    Label  _lblCountChannelBands  { get; set; }
    Label  _lblCountLockoutBands  { get; set; }

    Label _lblSerialNumber { get; set; }
    Label _lblRadioModule  { get; set; }
    Label _lblMinFreq      { get; set; }
    Label _lblMaxFreq      { get; set; }
    
    /// <summary>
    /// Plain name/note pair; the constructor fills Name only.
    /// </summary>
    public class RadioModule
    {
        public string Name { get; set; }
        public string NoteText { get; set; }
    }

    public ControlPanel()
    {
        {
            // Loads the XAML first, because FindControl below can only find controls that the
            // loaded markup has created.
            InitializeComponent();

            // Publishes this instance in a static field so other code can reach the panel;
            // btn_OnClick also looks itself up through it.
            MainWindowViewModel._ourControlPanel = this;

            _btnStart = this.FindControl<Button>("btnStart");
            _btnStop  = this.FindControl<Button>("btnStop");

            _numStartFreq = this.FindControl<NumericUpDown>("NumStartFreq");
            _numStopFreq  = this.FindControl<NumericUpDown>("NumStopFreq");
            _numThreshold = this.FindControl<NumericUpDown>("NumThreshold");

            _chkGenLock  = this.FindControl<CheckBox>("chkGenLock");
            _btnGenerate = this.FindControl<Button>("btn_Generate");

            _btnShowFrequencySet  = this.FindControl<Button>("btnShowFrequencySet");
            _btnShowReservedFreqs = this.FindControl<Button>("btnShowReservedFreqs");
            _btnShowChannelBands  = this.FindControl<Button>("btnShowChannelBands");
            _btnShowLockoutBands  = this.FindControl<Button>("btnShowLockoutBands");

            _lblCountFrequencySet  = this.FindControl<Label>("lblCountFrequencySet");
            _lblCountReservedFreqs = this.FindControl<Label>("lblCountReservedFreqs");
            _lblCountChannelBands  = this.FindControl<Label>("lblCountChannelBands");
            _lblCountLockoutBands  = this.FindControl<Label>("lblCountLockoutBands");

            _lblSerialNumber = this.FindControl<Label>("lblSerialNumber");
            _lblRadioModule  = this.FindControl<Label>("lblRadioModule");
            _lblMinFreq      = this.FindControl<Label>("lblMinFreq");
            _lblMaxFreq      = this.FindControl<Label>("lblMaxFreq");

            var AllRadioModules = new List<RadioModule>();
            AllRadioModules.Clear();
            AllRadioModules.Add(new RadioModule { Name = "WSUB1G+" });
            AllRadioModules.Add(new RadioModule { Name = "6GCombo" });
        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Copies device limits and current settings into the panel, then refreshes the count labels;
    /// call it after the device or the settings change.
    /// </summary>
    public void UpdateControlPanelUI()
    {
        // Labels show the Device values as they are, with no unit or formatting added.
        this._lblSerialNumber.Content = Device.SerialNumber;
        this._lblRadioModule.Content  = Device.RadioModule;
        this._lblMinFreq.Content      = Device.MinFrequencyMHz;
        this._lblMaxFreq.Content      = Device.MaxFrequencyMHz;
        
        // Each (decimal) cast converts a double setting for the NumericUpDown, and both frequency
        // boxes take the same device range as their bounds.
        this._numStartFreq.Value    = (decimal)Settings.CurrentStartFreqMHz;
        this._numStartFreq.Minimum  = (decimal)Device.MinFrequencyMHz;
        this._numStartFreq.Maximum  = (decimal)Device.MaxFrequencyMHz;

        this._numStopFreq.Value   = (decimal)Settings.CurrentStopFreqMHz;
        this._numStopFreq.Minimum = (decimal)Device.MinFrequencyMHz;
        this._numStopFreq.Maximum = (decimal)Device.MaxFrequencyMHz;

        this._numThreshold.Value = (decimal)Settings.CurrentThresholdDBM;

        UpdateControlPanelLabels();
    }

    /// <summary>
    /// Band counts come from the lower-edge lists only, so they assume each lower list holds one
    /// entry per band.
    /// </summary>
    public void UpdateControlPanelLabels()
    {
        this._lblCountFrequencySet.Content  = string.Format("Frequency Set: {0}",
                                                MonitoredFreqsMHz.Count);
        this._lblCountReservedFreqs.Content = string.Format("Reserved Freqs: {0}",
                                                ReservedFrequenciesList_FrequenciesMHz.Count);
        this._lblCountChannelBands.Content  = string.Format("Channel Bands: {0}",
                                                ChannelBandsList_LowerFreqMHz.Count);
        this._lblCountLockoutBands.Content  = string.Format("Lockout Bands: {0}",
                                                LockoutBandsList_LowerFreqMHz.Count);
    }

    /// <summary>
    /// Greys out and blocks input on the menu and editing controls for the duration of a scan
    /// (true), or restores them (false); the Start and Stop buttons themselves are toggled by
    /// btn_OnClick.
    /// </summary>
    public void DisableUiDuringScan(bool bDisable)
    {
        // Looked up by name on the main window on every call; the method assumes it is found.
        var _nativeMenu = AppData.m_MainWindow.Find<NativeMenuBar>("mnuBar");

        if (bDisable)
        {
            _nativeMenu.Foreground       = Brushes.DarkGray;
            // IsHitTestVisible false makes the menu, the checkbox and the buttons ignore the
            // pointer while still drawn, whereas the numeric boxes are disabled through IsEnabled.
            _nativeMenu.IsHitTestVisible = false;
            
            this._numStartFreq.IsEnabled      = false;
            this._numStartFreq.BorderBrush    = Brushes.DarkGray;
            this._numStopFreq.IsEnabled       = false;
            this._numStopFreq.BorderBrush     = Brushes.DarkGray;
            this._numThreshold.IsEnabled      = false;
            this._numThreshold.BorderBrush    = Brushes.DarkGray;
            this._chkGenLock.Foreground       = Brushes.DarkGray;
            this._chkGenLock.IsHitTestVisible = false;
            this._btnGenerate.BorderBrush     = Brushes.DarkGray;
            this._btnGenerate.Background      = Brushes.Black;
            this._btnGenerate.BorderBrush     = Brushes.White;
            this._btnGenerate.IsHitTestVisible= false;

            this._btnShowFrequencySet.Foreground       = Brushes.DarkGray;
            this._btnShowFrequencySet.BorderBrush      = Brushes.DarkGray;
            this._btnShowFrequencySet.Background       = Brushes.Black;
            this._btnShowFrequencySet.BorderBrush      = Brushes.White;
            this._btnShowFrequencySet.IsHitTestVisible = false;
            this._btnShowReservedFreqs.Foreground       = Brushes.DarkGray;
            this._btnShowReservedFreqs.BorderBrush      = Brushes.DarkGray;
            this._btnShowReservedFreqs.Background       = Brushes.Black;
            this._btnShowReservedFreqs.BorderBrush      = Brushes.White;
            this._btnShowReservedFreqs.IsHitTestVisible = false;
            this._btnShowChannelBands.Foreground       = Brushes.DarkGray;
            this._btnShowChannelBands.BorderBrush      = Brushes.DarkGray;
            this._btnShowChannelBands.Background       = Brushes.Black;
            this._btnShowChannelBands.BorderBrush      = Brushes.White;
            this._btnShowChannelBands.IsHitTestVisible = false;
            this._btnShowLockoutBands.Foreground       = Brushes.DarkGray;
            this._btnShowLockoutBands.BorderBrush      = Brushes.DarkGray;
            this._btnShowLockoutBands.Background       = Brushes.Black;
            this._btnShowLockoutBands.BorderBrush      = Brushes.White;
            this._btnShowLockoutBands.IsHitTestVisible = false;
        }
        else
        {
            _nativeMenu.Foreground = Brushes.DodgerBlue;
            _nativeMenu.IsHitTestVisible = true;

            this._numStartFreq.IsEnabled   = true;
            this._numStartFreq.BorderBrush = Brushes.White;
            this._numStopFreq.IsEnabled    = true;
            this._numStopFreq.BorderBrush  = Brushes.White;
            this._numThreshold.IsEnabled    = true;
            this._numThreshold.BorderBrush  = Brushes.White;
            this._chkGenLock.Foreground       = Brushes.White;
            this._chkGenLock.IsHitTestVisible = true;

            // Generate stays greyed while gen lock is set, matching the state SetGenLock left it
            // in; re-enabling it here would make it clickable while locked.
            if (!Settings.IsGenLockChecked)
            {
                this._btnGenerate.BorderBrush     = Brushes.White;
                // The same RGB (127, 152, 199) background marks every enabled button here and in
                // SetGenLock.
                this._btnGenerate.Background      = new SolidColorBrush(Color.FromRgb(127, 152, 199));
                this._btnGenerate.BorderBrush     = Brushes.Transparent;
                this._btnGenerate.IsHitTestVisible= true;
            }

            this._btnShowFrequencySet.Foreground       = Brushes.White;
            this._btnShowFrequencySet.BorderBrush      = Brushes.White;
            this._btnShowFrequencySet.Background       = new SolidColorBrush(Color.FromRgb(127, 152, 199));
            this._btnShowFrequencySet.BorderBrush      = Brushes.Transparent;
            this._btnShowFrequencySet.IsHitTestVisible = true;
            this._btnShowReservedFreqs.Foreground       = Brushes.White;
            this._btnShowReservedFreqs.BorderBrush      = Brushes.White;
            this._btnShowReservedFreqs.Background       = new SolidColorBrush(Color.FromRgb(127, 152, 199));
            this._btnShowReservedFreqs.BorderBrush      = Brushes.Transparent;
            this._btnShowReservedFreqs.IsHitTestVisible = true;
            this._btnShowChannelBands.Foreground       = Brushes.White;
            this._btnShowChannelBands.BorderBrush      = Brushes.White;
            this._btnShowChannelBands.Background       = new SolidColorBrush(Color.FromRgb(127, 152, 199));
            this._btnShowChannelBands.BorderBrush      = Brushes.Transparent;
            this._btnShowChannelBands.IsHitTestVisible = true;
            this._btnShowLockoutBands.Foreground       = Brushes.White;
            this._btnShowLockoutBands.BorderBrush      = Brushes.White;
            this._btnShowLockoutBands.Background       = new SolidColorBrush(Color.FromRgb(127, 152, 199));
            this._btnShowLockoutBands.BorderBrush      = Brushes.Transparent;
            this._btnShowLockoutBands.IsHitTestVisible = true;
        }
    }


    /*  SHOW CONTROL PANEL - SCAN
     *  =========================
     *                                                    STATE of
     *  BUTTUN          FUNCTION                          CONTROL PANEL
     *  ------          --------                          -------------
     *  Start           Let the show begin    -->          SCAN HAS BEGUN
     *  Stop            End the show          -->          SCAN IS STOPPED
     *  Generate        Do you want to play   -->          INTERMOD FREQ SET IS GENERATED
     *  Frequency Set   Show Me what u got    -->          DISPLAY INTERMOD FREQ SET
    */
    public async void btn_OnClick(object sender, RoutedEventArgs e)
    {
        var _mainWindow           = MainWindowViewModel._ourMainWindow.Find<Window>        ("MainWin1");
        var _ctrlPanel            = MainWindowViewModel._ourControlPanel.Find<UserControl> ("CtrlPnl1");
        var _monitoredFrequencies = MainWindowViewModel._ourMonitoredListBox.Find<UserControl>("MonList1");
        var _spectrumChart        = _mainWindow.Find<CartesianChart>("LvChart1");
        
        // Only Button senders are handled; the switch below dispatches on button.Name, so a button
        // renamed in the XAML falls through to the default case.
        if (sender is not Button button)
            return;

        var BtnWaiting = this.Find<Button>("btnWaiting");
        var BtnReady   = this.Find<Button>("btnReady");
        var btnStart   = this.Find<Button>("btnStart");
        var btnStop    = this.Find<Button>("btnStop");
        var btnExit    = this.Find<Button>("btnExit");

        
        /*  Proceed only once the Monitor is Registered. */
        if (AppData.RegistrationStatus != RegistrationStatus.IsRegistered)
        {
            // Every button, Exit included, does nothing until registration is complete; returning
            // here also leaves e.Handled unset.
            return;
        }

        //--------------------------------------------------------------------------------------
        switch (button.Name)
        {
            case "btnExit":
                    Support.CloseAllWindows();
                break;

            
            /*  START - SCAN
            */
            case "btnStart":
                    // Trial versions skip the connectivity and registration-file checks entirely.
                    if (!AppData.IsTrialVersion)
                    {
                        
                        Licensor.WhichAWSAccount eWhichAccount = Licensor.WhichAWSAccount.AWS_B;

                        // Both probes are awaited in turn before either result is used, so the
                        // canAccess_S3 probe runs even when there is no connection.
                        bool canConnect  = await Licensor.CanConnectToInternet();
                        bool canAccess_S3 = await Licensor.CanAccessAmazonS3(eWhichAccount);

                        // The file check below runs only when both probes succeed; if either
                        // fails, control falls through and the scan starts.
                        if (canConnect)
                        {
                            if (canAccess_S3)
                            {
                                bool lic_exists  = File.Exists(AppData.Filename_LIC);
                                bool json_exists = File.Exists(AppData.Filename_INFO);

                                // Both persisted files must exist; a missing one shows an error
                                // window and returns before any UI is disabled, so the scan does
                                // not start.
                                if (!lic_exists || !json_exists)
                                {
                                    string msg = string.Format(
                                    "ERROR: Persisted registration files are missing.");

                                    var errorDlg = MessageBox.Avalonia.MessageBoxManager.GetMessageBoxStandardWindow(
                                        "REGISTRATION ERROR",
                                        msg,
                                        MessageBox.Avalonia.Enums.ButtonEnum.Ok,
                                        MessageBox.Avalonia.Enums.Icon.None,
                                        Avalonia.Controls.WindowStartupLocation.CenterScreen);

                                    await errorDlg.Show();
                                    return;
                                }

                            }
                        }
                    }

                    // Disable menu and hide this button.

                    DisableUiDuringScan(true);

                    // The UI is disabled before OnStartScan is called, so the inputs are already
                    // locked when scanning begins.
                    Support.OnStartScan();

                    // Hides Start, shows Stop and records the running state in AppData.
                    button.IsVisible = false;
                    btnStop.IsVisible = true;
                    AppData.OurAppState = AppState.IsRunning;

                break;


            /*  STOP - SCAN
            */
            case "btnStop":

                    // Enable menu and hide this button.

                    DisableUiDuringScan(false);

                    // Mirrors the start case: inputs are restored before OnStopScan, then Stop is
                    // hidden and Start shown again.
                    Support.OnStopScan();

                    button.IsVisible = false;
                    btnStart.IsVisible = true;
                    AppData.OurAppState = AppState.IsStopped;

                break;


            /*  GENERATE INTERMOD FREQS
            */
            case "btn_Generate":
                // Exceptions from generation or the dialog are reported through
                // Support.MyException with this file and line instead of escaping the async
                // handler.
                try
                {
                    OnGenerateAndDisplayFrequencySet();
                }
                catch (Exception ex)
                {
                    Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                }
                break;


            /* DISPLAY SMART INTERMOD FREQ SET
            */
            case "btnShowFrequencySet":
                // Shows the last generated set without regenerating; before any set exists
                // smartImdFreeTxs is null, and the resulting exception is caught and reported
                // below.
                try
                {
                    string strMessage = "";
                    ComposeFrequencySetMessage(ref strMessage);
                    DisplaySmartFrequencySet(strMessage);
                }
                catch (Exception ex)
                {
                    Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                }
                break;


            /*  RESERVED FREQUENCIES
             *  --------------------
            */
            case "btnShowReservedFreqs":
                try
                {
                    // Reserved frequencies are numbered from 1; for example 470.1 becomes "[1]
                    // 470.100 MHz", since "#.000" prints three decimals.
                    int iRank = 1;
                    string message = "";

                    foreach (double reservedFreq in ReservedFrequenciesList_FrequenciesMHz)
                    {
                        string entry = string.Format("[{0}] {1} MHz", iRank++,
                                            reservedFreq.ToString("#.000"));
                        message += entry + Environment.NewLine;
                    }

                    // The text goes to the viewer Imports uses for CSV lists, under this list's
                    // title.
                    Imports.DisplayImportedCsvFile("Reserved Frequencies", message);
                }
                catch (Exception ex)
                {
                    Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                }
                break;


            /*  CHANNEL BANDS
             *  -------------
            */
            case "btnShowChannelBands":
                try
                {
                    // Lower and upper edges are parallel lists read with the same index, so the
                    // upper list must be at least as long as the lower one, or indexing throws and
                    // the catch reports it.
                    int channelBandCount     = ChannelBandsList_LowerFreqMHz.Count;
                    int indexChannelRange  = 0;
                    string message = "";

                    for (; indexChannelRange < channelBandCount; indexChannelRange++)
                    {
                        // Bands are numbered from 0, unlike the reserved list; a band from 470 to
                        // 480 MHz prints as "[0] 470.000-480.000 MHz".
                        string entry = string.Format("[{0}] {1}-{2} MHz", indexChannelRange,
                                            ChannelBandsList_LowerFreqMHz[indexChannelRange].ToString("#.000"),
                                            ChannelBandsList_UpperFreqMHz[indexChannelRange].ToString("#.000"));
                        message += entry + Environment.NewLine;
                    }

                    Imports.DisplayImportedCsvFile("Channel Bands", message);
                }
                catch (Exception ex)
                {
                    Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                }
                break;


            /*  LOCKOUT BANDS
            */
            case "btnShowLockoutBands":
                try
                {
                    // Same parallel-list layout and 0-based numbering as the channel bands.
                    int lockoutBandCount   = LockoutBandsList_LowerFreqMHz.Count;
                    int indexLockoutRange  = 0;
                    string message = "";

                    for (; indexLockoutRange < lockoutBandCount; indexLockoutRange++)
                    {
                        string entry = string.Format("[{0}] {1}-{2} MHz", indexLockoutRange,
                                            LockoutBandsList_LowerFreqMHz[indexLockoutRange].ToString("#.000"),
                                            LockoutBandsList_UpperFreqMHz[indexLockoutRange].ToString("#.000"));
                        message += entry + Environment.NewLine;
                    }
                    Imports.DisplayImportedCsvFile("Lockout Bands", message);
                }
                catch (Exception ex)
                {
                    Support.MyException(Support.__FILE__(), Support.__LINE__(),ex.Message);
                }
                break;


            /*  SLUSH
             *  -----
             */
            case "BtnTestRFE":
                    // Test hooks that hand off to Support or to OnTestClear.
                    Support.OnTestRFE();
                break;

            case "BtnTestScan":
                    Support.OnTestDemoScan();
                break;

            case "BtnTestClear":
                    OnTestClear();
                break;


            /*  FOR DEBUGGING PURPOSES 
            */
            default:
                // Any unmatched button name is reported on the face of the button itself.
                button.Content = "No clue which Button you are!";
                break;
        }
        // Reached only when no case returned early.
        e.Handled = true;
    }


    /*  FREQ / THEROLD INPUTS
     *  =====================
     *                                                    STATE of
     *  BUTTUN          FUNCTION                          CONTROL PANEL
     *  ------          --------                          -------------
     *  Start Freq      Focus start freq      -->          VALIDATE and UPDATE START FREQ
     *  Stop Freq       Focus stop freq       -->          VALIDATE and UPDATE STOP FREQ
     *  Threshold       Focus ref level       -->          VALIDATE and UPDATE THRESHOLD
    */

    private bool ValidateStartStopFrequencies()
    {
        // Checks only that both boxes lie within the device range, bounds included; span and order
        // are left to the lost-focus handlers, and nothing is written to Settings. Returns false
        // while the app is exiting.
        if (AppData.IsAppExiting)
            return false;

        double dStartFreqMHz = (double)_numStartFreq.Value;
        double dStopFreqMHz  = (double)_numStopFreq.Value;

        if (dStartFreqMHz > Device.MaxFrequencyMHz)
            return false;

        if (dStartFreqMHz < Device.MinFrequencyMHz)
            return false;

        if (dStopFreqMHz > Device.MaxFrequencyMHz)
            return false;

        if (dStopFreqMHz < Device.MinFrequencyMHz)
            return false;

        return true;
    }


    /// <summary>
    /// Accepts a threshold between Settings.MinThresholdDBM and MaxThresholdDBM inclusive and
    /// commits it to Settings.CurrentThresholdDBM; on failure Settings keeps its previous value and
    /// no message is shown.
    /// </summary>
    private bool ValidateThreshold()
    {
        if (AppData.IsAppExiting)
            return false;

        double dThresholdDBM = (double)_numThreshold.Value;

        if (!(dThresholdDBM >= Settings.MinThresholdDBM))
            return false;

        if (!(dThresholdDBM <= Settings.MaxThresholdDBM))
            return false;

        Settings.CurrentThresholdDBM = dThresholdDBM;

        return true;
    }

    /// <summary>
    /// Reverts both boxes to the last accepted Settings values, then explains the device range and
    /// span limits in a message box.
    /// </summary>
    private void ErrorMessage_InvalidSettings()
    {
        _numStartFreq.Value = (decimal)Settings.CurrentStartFreqMHz;
        _numStopFreq.Value  = (decimal)Settings.CurrentStopFreqMHz;

        string strLine0 = string.Format("The supported frequency range is: {0} MHz through {1} MHz.",
                                                        Device.MinFrequencyMHz, Device.MaxFrequencyMHz);
        string strLine1 = string.Format("Also, due to intermodulation analysis, the minimum and maximum spans " +
                                                         "are limited to {0} MHz and {1} MHz, respectively.",
                                                        Device.MinSpanMHz, Device.MaxSpanMHz);

        string strNewLine = Environment.NewLine;
        string msg = string.Format("{0}{1}{2}{3}", strLine0, strNewLine, strNewLine, strLine1);

        Support.MyMessageBox("INVALID Start/Stop Inputs", msg, 500, 800);
    }

    /// <summary>
    /// Validates the range, then forces the span between Device.MinSpanMHz and MaxSpanMHz by moving
    /// the stop frequency while keeping the start the user entered. Afterwards it clears the trace,
    /// regenerates the set and resets autoscaling.
    /// </summary>
    private void StartFreq_OnLostFocus(object? sender, RoutedEventArgs e)
    {
        if (AppData.IsAppExiting)
            return;

        // An out-of-range entry is undone by ErrorMessage_InvalidSettings, and nothing else is
        // recomputed.
        if (!ValidateStartStopFrequencies())
        {
            ErrorMessage_InvalidSettings();
            return;
        }

        // INITIAL CONDITIONS
        double dStartFreqMHz = (double)_numStartFreq.Value;
        double dStopFreqMHz  = (double)_numStopFreq.Value;
        // Span is negative when start exceeds stop, and that counts as below the minimum: if the
        // minimum span were 10 MHz, start 500 and stop 480 give -20, so stop becomes 510.
        double dSpanMHz      = dStopFreqMHz - dStartFreqMHz;

        // IF THE SPAN IS BELOW ALLOWABLE MINIMUM...
        if (dSpanMHz < Device.MinSpanMHz)
        {
            // AND IF THE SPAN CAN BE EXPANDED ABOVE THE START FREQ...
            if ((dStartFreqMHz + Device.MinSpanMHz) < Device.MaxFrequencyMHz)
            {
                // ...THEN SET THE STOP FREQ ONE MINIMUM SPAN ABOVE THE START FREQ
                Settings.CurrentStartFreqMHz = (double)_numStartFreq.Value;
                // Reached only when start plus the minimum span falls strictly below the device
                // maximum; otherwise neither setting changes, and the UI update below writes the
                // old values back, undoing the edit.
                Settings.CurrentStopFreqMHz  = (double)_numStartFreq.Value + Device.MinSpanMHz;
            }
        }
        // IF THE SPAN IS ABOVE ALLOWABLE MAXIMUM...
        else if (dSpanMHz > Device.MaxSpanMHz)
        {
            // SET THE SPAN TO ITS MAXIMUM
            Settings.CurrentStartFreqMHz = (double)_numStartFreq.Value;
            // Too wide a span is cut back from the top: if the maximum span were 100 MHz, start
            // 400 and stop 600 would become 400 to 500.
            Settings.CurrentStopFreqMHz  = (double)_numStartFreq.Value + Device.MaxSpanMHz;
        }
        else
        {
            // Span already in range, so both entries are accepted as they are.
            Settings.CurrentStartFreqMHz = (double)_numStartFreq.Value;
            Settings.CurrentStopFreqMHz  = (double)_numStopFreq.Value;
        }

        // UPDATE UI
        _numStartFreq.Value = (decimal)Settings.CurrentStartFreqMHz;
        // Writing the settings back keeps the boxes equal to the accepted values, including an
        // adjusted stop frequency.
        _numStopFreq.Value  = (decimal)Settings.CurrentStopFreqMHz;

        // The old trace no longer matches the new range, so it is cleared before the empty chart
        // is shown.
        Chart.TraceFrequenciesMHz.Clear();
        Chart.TraceAmplitudesDBM.Clear();

        // Regeneration is skipped while gen lock is set; PopulateRows runs after it, so the rows
        // are built once the shared frequency lists have been rebuilt.
        OnGenerateFrequencySet();
        Charts.ShowEmptyChart(MainWindow.OurSpectrumChart, true);

        MonitoredItem.PopulateRows(Settings.IsStrictestChecked, Settings.IsModerateChecked, Settings.IsLenientChecked, true);

        // Autoscaling restarts from the default Y range for the new span.
        Subscan.Autoscale_MinY = Subscan.Defaultscale_MinY;
        Subscan.Autoscale_MaxY = Subscan.Defaultscale_MaxY;
    }

    /// <summary>
    /// Mirror of StartFreq_OnLostFocus that keeps the stop frequency fixed and moves the start
    /// instead.
    /// </summary>
    private void StopFreq_OnLostFocus(object? sender, RoutedEventArgs e)
    {
        if (AppData.IsAppExiting)
            return;

        if (!ValidateStartStopFrequencies())
        {
            ErrorMessage_InvalidSettings();
            return;
        }

        double dStartFreqMHz = (double)_numStartFreq.Value;
        double dStopFreqMHz  = (double)_numStopFreq.Value;
        double dSpanMHz      = dStopFreqMHz - dStartFreqMHz;

        // SAME LOGIC FOR START (EXCEPT DIRECTION)

        if (dSpanMHz < Device.MinSpanMHz)
        {
            // Start is pulled down one minimum span only if that stays strictly above the device
            // minimum; otherwise the old settings are written back, as in the start handler.
            if ((dStopFreqMHz - Device.MinSpanMHz) > Device.MinFrequencyMHz)
            {
                Settings.CurrentStartFreqMHz = (double)_numStopFreq.Value - Device.MinSpanMHz;
                Settings.CurrentStopFreqMHz  = (double)_numStopFreq.Value;
            }
        }
        else if (dSpanMHz > Device.MaxSpanMHz)
        {
            // If the maximum span were 100 MHz, a stop of 600 would give a start of 500.
            Settings.CurrentStartFreqMHz = (double)_numStopFreq.Value - Device.MaxSpanMHz;
            Settings.CurrentStopFreqMHz  = (double)_numStopFreq.Value;
        }
        else
        {
            Settings.CurrentStartFreqMHz = (double)_numStartFreq.Value;
            Settings.CurrentStopFreqMHz  = (double)_numStopFreq.Value;
        }

        // UPDATE UI
        _numStartFreq.Value = (decimal)Settings.CurrentStartFreqMHz;
        _numStopFreq.Value  = (decimal)Settings.CurrentStopFreqMHz;

        Chart.TraceFrequenciesMHz.Clear();
        Chart.TraceAmplitudesDBM.Clear();

        OnGenerateFrequencySet();
        Charts.ShowEmptyChart(MainWindow.OurSpectrumChart, true);

        MonitoredItem.PopulateRows(Settings.IsStrictestChecked, Settings.IsModerateChecked, Settings.IsLenientChecked, true);

        Subscan.Autoscale_MinY = Subscan.Defaultscale_MinY;
        Subscan.Autoscale_MaxY = Subscan.Defaultscale_MaxY;
    }

    /// <summary>
    /// A valid threshold redraws the trace and regenerates the set; an invalid one is ignored with
    /// no message, leaving the box showing a value Settings did not take.
    /// </summary>
    private void Threshold_OnLostFocus(object? sender, RoutedEventArgs e)
    {
        if (AppData.IsAppExiting)
            return;

        if (ValidateThreshold())
        {
            Charts.ShowSpectrumTrace(MainWindow.OurSpectrumChart);
            OnGenerateFrequencySet();
        }
    }

    /// <summary>
    /// Does nothing beyond the exit check.
    /// </summary>
    private void Radio_OnLostFocus(object? sender, RoutedEventArgs e)
    {
        if (AppData.IsAppExiting)
            return;
    }

    /// <summary>
    /// Keeps the checkbox, Settings.IsGenLockChecked and the Generate button's look and
    /// clickability in step; unlocking also regenerates the set and shows it in the dialog at once.
    /// </summary>
    public void SetGenLock(bool bIsLocked)
    {
        CheckBox chkGenLock = this.Find<CheckBox>("chkGenLock");

        if (bIsLocked)
        {
            chkGenLock.IsChecked = true;
            // Settings is read back from the checkbox just set, so both agree after this call.
            Settings.IsGenLockChecked = (bool)chkGenLock.IsChecked;

            this._btnGenerate.BorderBrush     = Brushes.DarkGray;
            this._btnGenerate.Background      = Brushes.Black;
            this._btnGenerate.BorderBrush     = Brushes.White;
            this._btnGenerate.IsHitTestVisible= false;
        }
        else
        {
            chkGenLock.IsChecked = false;
            Settings.IsGenLockChecked = (bool)chkGenLock.IsChecked;

            this._btnGenerate.BorderBrush     = Brushes.White;
            this._btnGenerate.Background      = new SolidColorBrush(Color.FromRgb(127, 152, 199));
            this._btnGenerate.BorderBrush     = Brushes.Transparent;
            this._btnGenerate.IsHitTestVisible= true;

            // Runs after IsGenLockChecked is cleared; while it was set, OnGenerateFrequencySet
            // would return at once.
            OnGenerateAndDisplayFrequencySet();
        }
    }

    /// <summary>
    /// Forwards the checkbox state to SetGenLock; the (bool) cast assumes the box is not in its
    /// null, indeterminate state, as do the casts in the handlers below.
    /// </summary>
    private void OnLockChanged(object sender, RoutedEventArgs e)
    {
        CheckBox chkGenLock = this.Find<CheckBox>("chkGenLock");

        SetGenLock((bool)chkGenLock.IsChecked);
    }

    /// <summary>
    /// Only stores the flag; unlike the crosshairs and stringency handlers it does not redraw.
    /// </summary>
    private void OnAutoscaleChanged(object sender, RoutedEventArgs e)
    {
        Subscan.ApplyAutoscaling = (bool)this.Find<CheckBox>("chkAutoscale").IsChecked;
    }

    private void OnCrosshairsChanged(object sender, RoutedEventArgs e)
    {
        AppData.EnableCrosshairs = (bool)this.Find<CheckBox>("chkCrosshairs").IsChecked;

        Charts.ShowSpectrumTrace(MainWindow.OurSpectrumChart);
    }

    /// <summary>
    /// Copies all three stringency boxes into Settings, then redraws and rebuilds the rows with the
    /// new filters; the set itself is not regenerated.
    /// </summary>
    private void OnStringencyChanged(object sender, RoutedEventArgs e)
    {
        CheckBox chkStrictest = this.Find<CheckBox>("chkStrictest");
        CheckBox chkModerate  = this.Find<CheckBox>("chkModerate");
        CheckBox chkLenient   = this.Find<CheckBox>("chkLenient");

        Settings.IsStrictestChecked = (bool)chkStrictest.IsChecked;
        Settings.IsModerateChecked  = (bool)chkModerate.IsChecked;
        Settings.IsLenientChecked   = (bool)chkLenient.IsChecked;

        Charts.ShowSpectrumTrace(MainWindow.OurSpectrumChart);

        MonitoredItem.PopulateRows(Settings.IsStrictestChecked, Settings.IsModerateChecked, Settings.IsLenientChecked, true);
    }


   /// <summary>
   /// Clears the trace data, withdraws scan permission, and empties the chart and the row list.
   /// </summary>
   public void OnTestClear()
   {
        Chart.TraceFrequenciesMHz.Clear();
        Chart.TraceAmplitudesDBM.Clear();

        AppData .IsPermittedToScan = false;
        Charts.ShowEmptyChart(MainWindow.OurSpectrumChart, false);

        MonitoredItem.ClearAllRows();
   }


    /// <summary>
    /// Runs the calculator over the current settings and, when preparation succeeds, rebuilds the
    /// three ranked tiers and the shared MHz lists, then refreshes labels, rows and chart. Any
    /// error shows a message box and returns before smartImdFreeTxs or the lists change.
    /// </summary>
    public void OnGenerateFrequencySet()
    {
        if (Settings.IsGenLockChecked)
            return;

        // A fresh calculator on each call; the mode passed to PrepCandidates depends on whether
        // its IMA_AmplitudesDBM list is empty.
        var imCalc = new IntermodCalculator();

        ErrorCode result = ErrorCode.NoError;

        string errorMessage = "";

        if (imCalc.IMA_AmplitudesDBM.Count == 0)
        {
            result = imCalc.PrepCandidates(true, false, false, ServiceMode.Smart_NoImport, ref errorMessage);
        }
        else
        {
            result = imCalc.PrepCandidates(true, false, false, ServiceMode.Smart_WithImport, ref errorMessage);
        }

        string warningMsg = "";

        // ErrorCode.Unknown is handled outside the switch and reported with its own message;
        // inside the switch only NoError leaves without returning.
        if (result != ErrorCode.Unknown)
        {
            switch (result)
            {
                case ErrorCode.Prep_Dynamic_Frequencies:
                    warningMsg = "Internal Error 103...                                            ";
                    Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
                    return;

                //---------

                case ErrorCode.NoError:
                    break;

                //---------

                // Err...* WARNING *...
                case ErrorCode.Conflict_Between_Channel_Bands_and_LockoutBands:
                    warningMsg = "Conflict between Channel Bands and Lockout Bands...              ";
                    Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
                    return;

                // Unresolved issue, internal error. 
                case ErrorCode.Internal_Error:
                    warningMsg = "Internal Error 101...                                            ";
                    Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
                    return;

                // Err...* WARNING *...
                case ErrorCode.Conflict_Between_Reserved_Frequencies_and_Lockout_Bands:
                    warningMsg = "Conflict between Reserved Frequencies and Lockout Bands...       ";
                    Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
                    return;

                // Err...* WARNING *...
                case ErrorCode.Conflict_Between_Reserved_Frequencies_and_Channel_Bands:
                    warningMsg = "Conflict between Reserved Frequencies and Channel Bands...       ";
                    Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
                    return;

                //---------

                default:
                    warningMsg = "Internal Error 103...                                            ";
                    Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
                    return;
            }
        }
        else
        {
            warningMsg = "Internal Error 102...                                            ";
            Support.MyMessageBox("INTERMOD ERROR", warningMsg, 500, 800);
            return;
        }

        //--------------------------------------------------------------------------------------

        ulong minimumDelta_Hz = IntermodCalculator.MinimumSpacing_Hz;

        // Candidate frequencies in Hz go into SmartImdFreeTxs.Calculate with the calculator's
        // minimum spacing, and the result replaces the previous set.
        smartImdFreeTxs = SmartImdFreeTxs.Calculate(imCalc.aulCandidatesHz, minimumDelta_Hz);

        // All four lists are cleared first, so the new set never mixes with an older one.
        MonitoredFreqsMHz.Clear();
        StrictestFreqsMHz.Clear();
        ModerateFreqsMHz.Clear();
        LenientFreqsMHz.Clear();

        // Populate the UI for the smart Imd-Free Tx sets
        // ----------------------------------------------
        foreach (var freqHz in smartImdFreeTxs.RankedStrictestTxs)
        {
            // MonitoredFreqsMHz receives the tiers in the order strictest, moderate, lenient,
            // while each tier list gets only its own; dividing by 1e6 turns 470125000 Hz into
            // 470.125 MHz.
            MonitoredFreqsMHz.Add(freqHz / 1e6);
            StrictestFreqsMHz.Add(freqHz / 1e6);
        }

        foreach (var freqHz in smartImdFreeTxs.RankedModerateTxs)
        {
            MonitoredFreqsMHz.Add(freqHz / 1e6);
            ModerateFreqsMHz.Add(freqHz / 1e6);
        }

        foreach (var freqHz in smartImdFreeTxs.RankedLenientTxs)
        {
            MonitoredFreqsMHz.Add(freqHz / 1e6);
            LenientFreqsMHz.Add(freqHz / 1e6);
        }

        // Same label text as UpdateControlPanelLabels, refreshed here after the lists change.
        this._lblCountFrequencySet.Content  = string.Format("Frequency Set: {0}",
                                                      MonitoredFreqsMHz.Count);
        this._lblCountReservedFreqs.Content = string.Format("Reserved Freqs: {0}",
                                                      ReservedFrequenciesList_FrequenciesMHz.Count);
        this._lblCountChannelBands.Content  = string.Format("Channel Bands: {0}",
                                                      ChannelBandsList_LowerFreqMHz.Count);
        this._lblCountLockoutBands.Content  = string.Format("Lockout Bands: {0}", 
                                                      LockoutBandsList_LowerFreqMHz.Count);

        // Rows are refreshed from the new lists under the current stringency filters before the
        // chart is redrawn.
        MonitoredItem.PopulateFreqsOnly(Settings.IsStrictestChecked, Settings.IsModerateChecked, Settings.IsLenientChecked, true);

        Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, false, true, false);
    }


    /// <summary>
    /// Generates, then shows the set; while gen lock is set, generation is skipped and the previous
    /// set, if any, is shown instead.
    /// </summary>
    private void OnGenerateAndDisplayFrequencySet()
    {
        OnGenerateFrequencySet();

        // A failed generation before any set has already shown its error; there is nothing to show.
        if (smartImdFreeTxs == null)
            return;

        string strMessage = "";
        ComposeFrequencySetMessage(ref strMessage);
        DisplaySmartFrequencySet(strMessage);
    }

    /// <summary>
    /// Shows the set in a Yes/No dialog owned by the main window: Yes copies the text to the
    /// clipboard, while No or closing the dialog does nothing. Callers do not await it, so they
    /// carry on while it is open.
    /// </summary>
    private async void DisplaySmartFrequencySet(string strMessage)
    {
        int maxWidth  = 500;
        int maxHeight = 800;

        // MaxHeight is half of maxHeight, so the dialog is at most 500 wide and 400 high.
        var messageBoxStandardParams = new MessageBox.Avalonia.DTO.MessageBoxStandardParams
        {
            ButtonDefinitions   = MessageBox.Avalonia.Enums.ButtonEnum.YesNo,

            ContentTitle        = "Smart Frequency Set",
            ContentMessage      = "Smart Frequency Set  (Press 'Yes' to CopyToClipBoard')      " + Environment.NewLine + strMessage,

            WindowStartupLocation = Avalonia.Controls.WindowStartupLocation.CenterOwner,
            CanResize           = false,
            MaxWidth            = maxWidth,
            MaxHeight           = maxHeight / 2,
            ShowInCenter        = true,
            Topmost             = true,    
        };

        var response = await MessageBox.Avalonia.MessageBoxManager
                               .GetMessageBoxStandardWindow(messageBoxStandardParams)
                               .ShowDialog(AppData.m_MainWindow);
        switch (response)
        {
            default:
                break;

            // The copied text leaves out the dialog's prompt and starts with a title and a blank
            // line instead.
            case MessageBox.Avalonia.Enums.ButtonResult.Yes:
                await AppData.m_MainWindow.Clipboard.SetTextAsync("Smart Frequency Set" + 
                                                    Environment.NewLine + Environment.NewLine + strMessage);
                break;
        }
    }

    /// <summary>
    /// Appends, rather than replaces, three headed sections to strMessage, each numbered from 1;
    /// for example, a first strictest frequency of 470125000 Hz gives "[1] 470.125 MHz". Requires
    /// smartImdFreeTxs to be non-null.
    /// </summary>
    private void ComposeFrequencySetMessage(ref string strMessage)
    {
        int iRank = 0;

        iRank = 1;
        strMessage += Environment.NewLine + "Strictest Stringency" + Environment.NewLine;
        foreach (var freqHz in smartImdFreeTxs.RankedStrictestTxs)
        {
            string item = string.Format("[{0}] {1} MHz", iRank++,   
                            (freqHz / 1e6).ToString("#.000"));
            strMessage += item + Environment.NewLine;
        }

        iRank = 1;
        strMessage += Environment.NewLine + "Moderate Stringency" + Environment.NewLine;
        foreach (var freqHz in smartImdFreeTxs.RankedModerateTxs)
        {
            string item = string.Format("[{0}] {1} MHz", iRank++,
                            (freqHz / 1e6).ToString("#.000"));
            strMessage += item + Environment.NewLine;
        }

        iRank = 1;
        strMessage += Environment.NewLine + "Lenient Stringency" + Environment.NewLine;
        foreach (var freqHz in smartImdFreeTxs.RankedLenientTxs)
        {
            string item = string.Format("[{0}] {1} MHz", iRank++,
                            (freqHz / 1e6).ToString("#.000"));
            strMessage += item + Environment.NewLine;
        }
    }
}

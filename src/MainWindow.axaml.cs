/*
 * Hosts the spectrum chart and controls how the application shuts down. The constructor loads the
 * XAML, publishes the chart through a static property so static helpers can draw on it, and
 * attaches two Closing handlers. On close, one handler sets the exiting flag and the other cancels
 * the close. When a device object exists, it then restores the device's start/stop range from
 * settings and calls the LCD on/off routine before the process exits.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Avalonia.Styling;
using Avalonia.Markup;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Painting;
using MessageBox.Avalonia.Enums;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.ViewModels;
using MarkupExtension = Avalonia.Markup.Xaml.MarkupExtension;

namespace RFCoordinator
{
    public class MainWindow : Window
    {
        internal Avalonia.Controls.Window MainWin1;
        internal NativeMenuBar mnuBar;
        internal CartesianChart LvChart1;
        internal RFCoordinator.Controls.ControlPanel CtrlPnl1;
        public static CartesianChart OurSpectrumChart { get; set; }

        /// <summary>
        /// Static, so the first-time drawing in OnInitialized_TableItems runs at most once per
        /// process, whichever window instance calls it.
        /// </summary>
        private static bool IsFirstTime_OnInitialized_TableItems = true;

        public MainWindow()
        {
            InitializeComponent();
            // Stored statically so code without a window reference, such as
            // OnInitialized_TableItems, can pass the chart to Charts.
            OurSpectrumChart = this.Find<CartesianChart>("LvChart1");
            this.Closing += MainWindow_Closing;
        } // public MainWindow

        private async void MainWindow_Closing(object? sender, CancelEventArgs e)
        {
            // The handler is async, so the close is cancelled up front; otherwise the window would
            // close before the awaited device call finished.
            e.Cancel = true;
            try
            {
                if (Support.OurRfExplorer != null)
                {
                    // For example, 88.5 MHz becomes 88,500,000 Hz; any fraction of a hertz is
                    // dropped by the ulong cast.
                    ulong StartHz = (ulong)(Settings.CurrentStartFreqMHz * 1000000);
                    ulong StopHz = (ulong)(Settings.CurrentStopFreqMHz * 1000000);
                    Support.OurRfExplorer.SetStartStop(StartHz, StopHz);

                    bool ok = await Support.RfExplorer_LcdOnOff(1);
                    if (ok)
                    {
                        ((MainWindow)sender).Closing -= MainWindow_Closing;
                        Support.CloseAllWindows();
                    }
                }
                else
                {
                    ((MainWindow)sender).Closing -= MainWindow_Closing;
                    Support.CloseAllWindows();
                }
                // Reached whether or not the LCD call succeeded, so a false result skips
                // CloseAllWindows but still ends the process.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                Support.CloseAllWindows();
                Environment.Exit(-1); // error
            }
        } // MainWindow_Closing

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
            this.Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Attached before MainWindow_Closing, so the flag is already set even though that
            // handler cancels the close.
            AppData.IsAppExiting = true;
        } // Window_Closing



        public static bool OnInitialized_TableItems()
        {
            // Does nothing until table items exist, so early calls leave the flag set and a later
            // call can still draw.
            if ((Monitored.OurTableItems != null) && (IsFirstTime_OnInitialized_TableItems == true))  // if this is the first time here
            {
                IsFirstTime_OnInitialized_TableItems = false;

                Charts.ShowEmptyChart(OurSpectrumChart);
                Charts.ShowMonitoredFrequencyLabels();
            }
            return true;
        } // OnInitialized_TableItems

        public async void btn_OnClick(object sender, RoutedEventArgs e)
        {
            var mnu = sender as MenuItem;
            if (mnu != null)
            {
                if (mnu.Name == "mnuOnlineDocumentation")
                {
                }
            } // if (mnu != null)
        } // END void btn_OnClick

        /// <summary>
        /// The constructor calls the parameterless overload, so these control fields are filled
        /// only when this overload is invoked.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true, bool attachDevTools = true)
        {
            if (loadXaml)
                AvaloniaXamlLoader.Load(this);
            MainWin1 = this.FindControl<Avalonia.Controls.Window>("MainWin1");
            mnuBar = this.FindControl<NativeMenuBar>("mnuBar");
            LvChart1 = this.FindControl<CartesianChart>("LvChart1");
            CtrlPnl1 = this.FindControl<RFCoordinator.Controls.ControlPanel>("CtrlPnl1");
        }

        public sealed class Foo : IDisposable
        {

            public bool Result;

            public Foo()
            {
                Result = false;

            }
            public void Dispose() { }
        }

    }
} // namespace RFCoordinator

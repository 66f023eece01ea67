using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView;
using RFCoordinator.Controls;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static RFCoordinator.Models.Chart;
using static RFCoordinator.Utilities.Support;

namespace RFCoordinator.Models
{
    /// <summary>
    /// Data model related to the monitored table items
    /// </summary>
    public class Monitored : ObservableObject
    {
        public static int Count_CurrentMonitoredItems = 0;
        public static bool IsInitialized_TableItems = false;

        /// <summary>
        /// Sets how many placeholder rows CreateEmptyTableData builds.
        /// </summary>
        public static int MAX_MONITORED_ITEMS = 20;

        public static List<MonitoredItem> OurTableItems { get; set; }
        public static Monitored OurMonitored { get; set; }

        /// <summary>
        /// Maintains the index in the trace data for each monitored frequency.
        /// Used to ensure successive axis lines have increasing frequencies
        /// </summary>
        public static List<double> IndicesOfMonitoredFreqsInTraceData = new List<double>();

        /// <summary>
        /// Each monitored frequency has its own +/- 1 MHz neighborhood of its max amplitude in the trace data.
        /// </summary>
        public static List<double> NeighborhoodMaxAmplitudes = new List<double>();

        public static Random m_RandomGenerator;

        public static List<double> MonitoredFreqsMHz = new List<double>();
        public static List<double> StrictestFreqsMHz = new List<double>();
        public static List<double> ModerateFreqsMHz = new List<double>();
        public static List<double> LenientFreqsMHz = new List<double>();

        public Monitored()
        {
            // Only the first instance becomes OurMonitored and builds the placeholder table. Later
            // instances, including every row created below, leave the shared state alone.
            if (OurMonitored is null)
            {
                OurMonitored = this;
                CreateEmptyTableData();
                // Set from the placeholder table, so it starts at MAX_MONITORED_ITEMS.
                Count_CurrentMonitoredItems = TableData.Count;
            }
        }

        public static RectangularSection[] section_MonitoredFreq { get; set; } = null!;

        public static RectangularSection[] section_Blank { get; set; } = null!;

        public static ObservableCollection<Monitored> tableData;

        public static ObservableCollection<Monitored> TableData { get => tableData;  set => tableData = value; }


        #region Monitored items
        /// <summary>
        /// Monitored frequency displayed in the monitored frequency items (each new datum will not show until/unless user toggles trace capture)
        /// </summary>
        private string monitoredFreqMHz = "500";
        public string MonitoredFreqMHz { get => monitoredFreqMHz; set => monitoredFreqMHz = value; }

        private string strMonitoredAmplitudeDBM = "-90";

        public string StrMonitoredAmplitudeDBM { get => strMonitoredAmplitudeDBM; set => strMonitoredAmplitudeDBM = value; }

        private int monitoredAmplitudeValue = -90;

        public int MonitoredAmplitudeValue { get => monitoredAmplitudeValue; set => monitoredAmplitudeValue = value; }

        private double monitoredAmplitudeDBM = -90;

        public double MonitoredAmplitudeDBM { get => monitoredAmplitudeDBM; set => monitoredAmplitudeDBM = value; }

        private int rescaledAmplitudeValue = 30;

        public int RescaledAmplitudeValue { get => rescaledAmplitudeValue; set => rescaledAmplitudeValue = value; }

        // This item has the potential to force only certain items to show in the 
        // table view of monitored frequencies that have been set. That is, if a monitored frequency
        // is not set (or deleted), we can set this flag to false and then not display it in the Monitored items.
        private bool isEnabled = true;

        public bool IsEnabled { get => isEnabled; set => isEnabled = value; }

        private IBrush foregroundProgressBar = Brushes.Green;
        /// <summary>
        /// The foreground of the progress bar is either Green or Red, depending on whether the monitored item amplitude is less than the system threshold.
        /// </summary>
        public IBrush ForegroundProgressBar { get => foregroundProgressBar; set => foregroundProgressBar = value; }

        /// <summary>
        /// Used to signify with a different color the current threshold contained within this monitored progress bar
        /// </summary>
        private int rescaledThresholdWidth = 10;

        /// <summary>
        /// Used to signify with a different color the current threshold contained within this monitored progress bar
        /// </summary>
        public int RescaledThresholdWidth { get => rescaledThresholdWidth; set => rescaledThresholdWidth = value; }

        private int tabIndex = 0;

        public int TabIndex { get => tabIndex; set => tabIndex = value; }
        #endregion

        /// <summary>
        /// Create Table Data from a set of user defined monitored frequencies
        /// Frequencies in MHz in the Monitored table are displayed with decimal values that are correct to 2 decimals. For example, if 
        /// 1045.766 MHz were monitored, that frequency would be shown as 1045.77 MHz. However, internally, no rounding would take 
        /// place for the 1045.766 value.
        /// </summary>
        public static ObservableCollection<Monitored> CreateTableData(
            bool bIsStrictestChecked, 
            bool bIsModerateChecked, 
            bool bIsLenientChecked)
        {
            ObservableCollection<Monitored> newData = new ObservableCollection<Monitored>();

            double monAmplitude = -80.00;

            // For each perspective monitored frequnecy, obtain the indices of that frequency in the trace data or put -1 if absent
            if (TraceFrequenciesMHz.Count > 0)  // Ensure that the trace data has been obtained
            {
                // Rebuilt on every call with exactly one entry per monitored frequency, in the
                // same order. If the trace is empty, both lists keep the values from the previous
                // call.
                IndicesOfMonitoredFreqsInTraceData.Clear();  // Ensure the empty starting state before we update with data
                foreach (double monitoredFreqMHz in MonitoredFreqsMHz)
                {
                    bool bFoundIt = false;
                    // Scans for the first point whose left and right neighbours bracket the
                    // monitored frequency. The loop stops before the last point, so a frequency at
                    // or beyond the top of the sweep falls through to the tolerance check below.
                    for (int datIndex = 0; datIndex < TraceFrequenciesMHz.Count - 1; datIndex++)
                    {
                        int datIndex_Left = datIndex - 1;
                        if (datIndex_Left < 0) datIndex_Left = 0;
                        int datIndex_Right = datIndex + 1;
                        if (datIndex_Right > TraceFrequenciesMHz.Count - 1) datIndex_Right = TraceFrequenciesMHz.Count - 1;

                        if (TraceFrequenciesMHz[datIndex_Left] <= monitoredFreqMHz
                            && TraceFrequenciesMHz[datIndex_Right] >= monitoredFreqMHz)
                        {
                            IndicesOfMonitoredFreqsInTraceData.Add(datIndex);
                            bFoundIt = true;
                            break;
                        }
                    }
                    //
                    // If the monitored frequency is the last one (i.e., loop fell through),
                    // need to check within 0.1 MHz
                    if (!bFoundIt)
                    {
                        // Both values are scaled to millionths of a MHz, so 100000 below equals
                        // 0.1 MHz. For example, a last trace point of 1045.766 rounds to 1045.77,
                        // giving 1045770000, and a monitored 1045.7 gives 1045700000. The gap of
                        // 70000 is under 100000, so the last index is used.
                        ulong dataMHzRounded = (ulong)(Math.Round(TraceFrequenciesMHz[TraceFrequenciesMHz.Count - 1], 2) * 1e6);
                        ulong monFreqRounded = (ulong)(monitoredFreqMHz * 1e6);

                        if (Math.Abs((long)((double)dataMHzRounded - (double)monFreqRounded)) < 100000L)
                        {
                            IndicesOfMonitoredFreqsInTraceData.Add(TraceFrequenciesMHz.Count - 1);
                            bFoundIt = true;
                        }
                    }
                    //
                    // If still absent, record this with -1
                    if (!bFoundIt)
                    {
                        IndicesOfMonitoredFreqsInTraceData.Add(-1);
                    }
                }


                NeighborhoodMaxAmplitudes.Clear();
                foreach (var index in IndicesOfMonitoredFreqsInTraceData)
                {
                    // The window reaches up to 8 points on each side and is clamped to the trace
                    // bounds, both ends included, so for index 20 the points scanned are 12
                    // through 28. A frequency outside the trace (index -1) has an empty window.
                    var index_Left = (int)index - 8;
                    if (index_Left < 0) index_Left = 0;
                    var index_Right = index < 0 ? -1 : (int)index + 8;
                    if (index_Right > (TraceFrequenciesMHz.Count - 1)) index_Right = TraceFrequenciesMHz.Count - 1;

                    // Stays -9999 when the window holds no points, which draws the row's bar
                    // without green or red.
                    double maxAmp = -9999;
                    for (int i = index_Left; i <= index_Right; i++)
                    {
                        if (TraceAmplitudesDBM[i] > maxAmp)
                        {
                            maxAmp = TraceAmplitudesDBM[i];
                        }
                    }
                    NeighborhoodMaxAmplitudes.Add(maxAmp);
                }
            }

            //
            // Going through all monitored frequencies, check if we've already captured the trace.
            // In this case, the capture will have been made and will be in the Chart trace variables.
            int nIndex = 0;
            foreach (double monitoredFreq in MonitoredFreqsMHz)
            {
                //               
                // Check that the selected stringency check of the given frequency is a match for the current
                // stringency check settings (note stringent/moderate/lenient all apply, but severities
                // of each of these can be selected). If it doesn't match, continue to the next frequency
                Stringency stringency = GetStringency(monitoredFreq.ToString());
                // The stringency is looked up from the frequency's default string form, so it must
                // match how the frequency was registered.
                switch (stringency)
                {
                    case Stringency.Strictest:
                        // Increment before continue, or every later frequency would read the wrong
                        // neighbourhood amplitude. A stringency outside these three cases is never
                        // filtered out.
                        if (!bIsStrictestChecked) { nIndex++; continue; }
                        break;
                    case Stringency.Moderate:
                        if (!bIsModerateChecked) { nIndex++; continue; }
                        break;
                    case Stringency.Lenient:
                        if (!bIsLenientChecked) { nIndex++; continue; }
                        break;
                }

                // nIndex follows the order of MonitoredFreqsMHz. It goes up even for filtered-out
                // frequencies, so it always points at the matching entry in
                // NeighborhoodMaxAmplitudes.
                if (NeighborhoodMaxAmplitudes.Count > nIndex)
                {
                    monAmplitude = NeighborhoodMaxAmplitudes[nIndex];
                } 
                else
                {
                    // Reached only when there are fewer neighbourhood amplitudes than monitored
                    // frequencies, such as when no trace has ever been captured.
                    monAmplitude = -130;  // Um, this is a problem - data trace not aligned? Use most errant number in order to alert the operator to this anomaly.
                }

                //
                // Set the foreground of the progress bar to either red or green, based upon the comparison of the
                // monitored item's amplitude to the system threshold
                IBrush foregroundProgressBar = null;
                // An amplitude exactly equal to the threshold still counts as green.
                if (monAmplitude <= Settings.CurrentThresholdDBM)
                {
                    foregroundProgressBar = Brushes.Green;
                }
                else
                {
                    foregroundProgressBar = Brushes.Red;
                }

                newData.Add(new Monitored
                {
                    TabIndex = 0, // tab 0 of the monitored UI table view
                    MonitoredFreqMHz = monitoredFreq.ToString(), // The monitored frequency for this item
                    MonitoredAmplitudeValue = (int)monAmplitude, // The amplitude of the given monitored frequency (taken from the capture)
                    MonitoredAmplitudeDBM = monAmplitude, // Use this number since it has a decimal
                    StrMonitoredAmplitudeDBM = string.Format("{0}", monAmplitude.ToString("#0")), // A user friendly string used to display the amplitude in dBm
                    RescaledAmplitudeValue = (int)ComputeRescaledAmplitude(monAmplitude), // rescaling used by monitored item GUI progress bar UI
                    ForegroundProgressBar = foregroundProgressBar, // This item is either green or red, depending on whether the monitored amplitude is less than the system threshold
                    IsEnabled = true,
                    RescaledThresholdWidth = (int)ComputeRescaledThresholdWidth(Settings.CurrentThresholdDBM), // rescaling for the progress bar's threshold part of the progress bar
                });
                nIndex++;
            }
            // Replaces the whole shared collection instead of editing rows in place, so callers
            // should bind to the returned or current TableData.
            TableData = newData; // Monitored.cs object class uses this table data to update each item's amplitude along with its foreground progressbar color (red if amplitude > System threshold else green)
            return TableData;
        }

        /// <summary>
        /// Create empty Table Data with placeholder items for the maximum number of monitored frequencies.
        /// </summary>
        public static ObservableCollection<Monitored> CreateEmptyTableData()
        {
            ObservableCollection<Monitored> newData = new ObservableCollection<Monitored>();

            double monAmplitude = -80.00;

            // Every placeholder row gets its own TabIndex from 0 to nTotal - 1. Rows built from
            // real data all use tab 0.
            int nTotal = Monitored.MAX_MONITORED_ITEMS;

            for (int i = 0; i < nTotal; i++)
            {
                IBrush foregroundProgressBar = null;
                // -240 dBm with a transparent bar and IsEnabled false marks a row as unused rather
                // than as a measured signal.
                monAmplitude = -240.0;

                foregroundProgressBar = Brushes.Transparent;

                newData.Add(new Monitored
                {
                    TabIndex = i,
                    MonitoredFreqMHz = "0", // The monitored frequency for this item
                    MonitoredAmplitudeValue = (int)monAmplitude,
                    MonitoredAmplitudeDBM = monAmplitude, // Use this number since it has a decimal
                    StrMonitoredAmplitudeDBM = string.Format("{0}", monAmplitude.ToString()), // A user friendly string used to display the amplitude in dBm
                    RescaledAmplitudeValue = (int)ComputeRescaledAmplitude(monAmplitude), // rescaling used by monitored item GUI progress bar UI
                    ForegroundProgressBar = foregroundProgressBar,
                    IsEnabled = false,
                    RescaledThresholdWidth = (int)ComputeRescaledThresholdWidth(Settings.CurrentThresholdDBM), // rescaling for the progress bar's threshold part of the progress bar
                });
            }
            // Overwrites any table built earlier by CreateTableData.
            TableData = newData;
            return newData;
        }
    }
}

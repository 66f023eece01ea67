using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia.Controls;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using MessageBox.Avalonia;
using MessageBox.Avalonia.Enums;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using RFCoordinator.Views;
using RFExplorer;

namespace RFCoordinator.Utilities
{
    public enum Stringency { None, Strictest, Moderate, Lenient }

    /// <summary>
    /// Helpers shared by the windows and controls, and the analyzer's connection and scan.
    /// </summary>
    public static class Support
    {
        #region Diagnostics

        public static string __FILE__([CallerFilePath] string file = "") => file;

        public static int __LINE__([CallerLineNumber] int line = 0) => line;

        /// <summary>
        /// Reports an error on the trace and in a message box that is not waited for.
        /// </summary>
        public static void MyException(string file, int line, string message)
        {
            string strMessage = $"ERROR: File:{file}, Line:{line}, Message: {message}";
            Trace.WriteLine(strMessage);
            MyMessageBox("EXCEPTION", strMessage, 500, 800);
        }

        /// <summary>
        /// Shows a message box and returns at once, without waiting for its answer.
        /// </summary>
        public static void MyMessageBox(string title, string message, int maxWidth, int maxHeight)
        {
            var box = MessageBoxManager.GetMessageBoxStandardWindow(new MessageBox.Avalonia.DTO.MessageBoxStandardParams
            {
                ContentTitle = title,
                ContentMessage = message,
                ButtonDefinitions = ButtonEnum.Ok,
                MaxWidth = maxWidth,
                MaxHeight = maxHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            });
            _ = box.Show();
        }

        public static void CloseAllWindows()
        {
            if (AppData.m_Desktop == null)
                return;
            foreach (Window window in AppData.m_Desktop.Windows.ToList())
            {
                window.Close();
            }
        }

        #endregion Diagnostics

        #region Frequency set and charts

        /// <summary>
        /// Finds the stringency list that holds the frequency, written as double.ToString() writes it.
        /// </summary>
        public static Stringency GetStringency(string strFreqMHz)
        {
            if (Monitored.StrictestFreqsMHz.Any(f => f.ToString() == strFreqMHz))
                return Stringency.Strictest;
            if (Monitored.ModerateFreqsMHz.Any(f => f.ToString() == strFreqMHz))
                return Stringency.Moderate;
            if (Monitored.LenientFreqsMHz.Any(f => f.ToString() == strFreqMHz))
                return Stringency.Lenient;
            return Stringency.None;
        }

        /// <summary>
        /// Maps dBm linearly from MinThresholdDBM..MaxThresholdDBM onto 0..100.
        /// </summary>
        public static double ComputeRescaledAmplitude(double dBm)
        {
            double min = Settings.MinThresholdDBM.Value;
            double max = Settings.MaxThresholdDBM.Value;
            return (dBm - min) * 100 / (max - min);
        }

        public static double ComputeRescaledThresholdWidth(double dBm)
        {
            return ComputeRescaledAmplitude(dBm);
        }

        /// <summary>
        /// The lowest X among the series' points, or -1 when it has none.
        /// </summary>
        public static double DotSeries_GetMinX(ISeries series)
        {
            var points = (series.Values as System.Collections.Generic.IEnumerable<WeightedPoint>)?.ToList();
            return (points == null || points.Count == 0) ? -1 : points.Min(p => p.X ?? -1);
        }

        public static double DotSeries_GetMaxX(ISeries series)
        {
            var points = (series.Values as System.Collections.Generic.IEnumerable<WeightedPoint>)?.ToList();
            return (points == null || points.Count == 0) ? -1 : points.Max(p => p.X ?? -1);
        }

        #endregion Frequency set and charts

        #region RF Explorer

        public static RFECommunicator OurRfExplorer;

        /// <summary>
        /// Bumped by every OnStartScan, so a scan loop still waiting on a sweep ends when a newer one
        /// has started.
        /// </summary>
        private static int s_ScanGeneration;

        /// <summary>
        /// How many full traces the running mean in Models.Chart.AveragedTraceAmplitudesDBM holds.
        /// </summary>
        private static int s_CountAveragedTraces;

        /// <summary>
        /// Connects the analyzer, fills Device from what it reports and sets it to the range in
        /// Settings. False when no analyzer answers.
        /// </summary>
        public static Task<bool> OnLoadRfeModule()
        {
            RFECommunicator rfExplorer = new RFECommunicator();
            if (!rfExplorer.Connect())
            {
                OurRfExplorer = null;
                return Task.FromResult(false);
            }
            OurRfExplorer = rfExplorer;

            Device.SerialNumber = OurRfExplorer.SerialNumber;
            Device.RadioModule = OurRfExplorer.RadioModule;
            Device.MinFrequencyMHz = OurRfExplorer.MinFrequencyMHz;
            Device.MaxFrequencyMHz = OurRfExplorer.MaxFrequencyMHz;
            Device.SweepPoints = OurRfExplorer.SweepPoints;

            OurRfExplorer.SetStartStop((ulong)(Settings.CurrentStartFreqMHz * 1000000), (ulong)(Settings.CurrentStopFreqMHz * 1000000));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Tells that no RF Explorer was found; its Cancel closes the program.
        /// </summary>
        public static Task<bool> OnTestConnect()
        {
            var w = new ConnectWindow();
            AppData.m_ConnectWindow = w;
            w.DataContext = AppData.m_ConnectViewModel;
            w.Show();

            return Task.FromResult(false);
        }

        /// <summary>
        /// 1 turns the analyzer's display on, 0 off; true when the analyzer then reports that state.
        /// </summary>
        public static Task<bool> RfExplorer_LcdOnOff(int onOff)
        {
            OurRfExplorer.SetLcd(onOff == 1);
            return Task.FromResult(OurRfExplorer.LcdOn == (onOff == 1));
        }

        public static async Task ErrorMessage_RFExplorer_InvalidSweepSteps(int sweepPoints)
        {
            string msg = $"The RF Explorer reports {sweepPoints} sweep points, but RFCoordinator needs an RF Explorer with 112 sweep points.";
            await Utilities.MyMessageBox.ShowSimple("RF EXPLORER ERROR", msg);
        }

        public static void OnStartScan()
        {
            AppData.IsPermittedToScan = true;
            _ = RfExplorer_LcdOnOff(0);

            ClearAccumulator();

            ScanLoop(++s_ScanGeneration);
        }

        /// <summary>
        /// Sweeps sub-scan after sub-scan until OnStopScan (or OnTestClear) withdraws the permission.
        /// </summary>
        private static async void ScanLoop(int generation)
        {
            try
            {
                double startMHz = Settings.CurrentStartFreqMHz.Value;
                while (AppData.IsPermittedToScan && generation == s_ScanGeneration)
                {
                    double stopMHz = Math.Min(startMHz + Device.MinSpanMHz, Settings.CurrentStopFreqMHz.Value);

                    var (frequenciesMHz, amplitudesDBM) = await SweepSubscan(startMHz, stopMHz);

                    // Stopped (or restarted) while the analyzer swept: this sub-scan is dropped.
                    if (!AppData.IsPermittedToScan || generation != s_ScanGeneration)
                        break;

                    AddSubscan(frequenciesMHz, amplitudesDBM);
                    startMHz = stopMHz;
                    if (stopMHz >= Settings.CurrentStopFreqMHz.Value)
                    {
                        ShowFullTrace();
                        startMHz = Settings.CurrentStartFreqMHz.Value;
                    }
                    await Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, true, true, false);

                    await Task.Delay(50);
                }
            }
            catch (Exception ex)
            {
                MyException(__FILE__(), __LINE__(), ex.Message);
            }
        }

        /// <summary>
        /// One analyzer sweep from startMHz to stopMHz, the sweep itself off the UI thread; the
        /// frequencies are those of the range the analyzer reports it was set to.
        /// </summary>
        private static async Task<(double[], double[])> SweepSubscan(double startMHz, double stopMHz)
        {
            RFECommunicator rfExplorer = OurRfExplorer;
            rfExplorer.SetStartStop((ulong)(startMHz * 1000000), (ulong)(stopMHz * 1000000));
            double firstMHz = rfExplorer.StartHz / 1e6;
            double lastMHz = rfExplorer.StopHz / 1e6;

            double[] amplitudesDBM = await Task.Run(() => rfExplorer.Sweep());

            double[] frequenciesMHz = new double[amplitudesDBM.Length];
            for (int i = 0; i < amplitudesDBM.Length; i++)
            {
                frequenciesMHz[i] = firstMHz + i * (lastMHz - firstMHz) / (amplitudesDBM.Length - 1);
            }
            return (frequenciesMHz, amplitudesDBM);
        }

        /// <summary>
        /// Appends a sub-scan to the accumulator; the autoscale follows the data.
        /// </summary>
        private static void AddSubscan(double[] frequenciesMHz, double[] amplitudesDBM)
        {
            Subscan.AccumulatorX.AddRange(frequenciesMHz);
            Subscan.AccumulatorY.AddRange(amplitudesDBM);
            Subscan.Count_Accumulator = Subscan.AccumulatorX.Count;

            if (Subscan.ApplyAutoscaling)
            {
                // Whole 10 dB steps around the data swept so far and the last full trace.
                var amplitudes = Subscan.AccumulatorY.Concat(Models.Chart.TraceAmplitudesDBM).ToList();
                Subscan.Autoscale_MinY = Math.Floor(amplitudes.Min() / 10) * 10 - 10;
                Subscan.Autoscale_MaxY = Math.Ceiling(amplitudes.Max() / 10) * 10 + 10;
            }
        }

        /// <summary>
        /// The accumulator, now covering the range, becomes the full trace and joins the running
        /// mean; the accumulator restarts and the rows show the new trace.
        /// </summary>
        private static void ShowFullTrace()
        {
            Models.Chart.TraceFrequenciesMHz.Clear();
            Models.Chart.TraceFrequenciesMHz.AddRange(Subscan.AccumulatorX);
            Models.Chart.TraceAmplitudesDBM.Clear();
            Models.Chart.TraceAmplitudesDBM.AddRange(Subscan.AccumulatorY);

            // A trace over other frequencies than the averaged ones starts the mean anew.
            if (!Models.Chart.AveragedFrequenciesMHz.SequenceEqual(Models.Chart.TraceFrequenciesMHz))
            {
                Models.Chart.AveragedFrequenciesMHz.Clear();
                Models.Chart.AveragedFrequenciesMHz.AddRange(Models.Chart.TraceFrequenciesMHz);
                Models.Chart.AveragedTraceAmplitudesDBM.Clear();
                Models.Chart.AveragedTraceAmplitudesDBM.AddRange(Models.Chart.TraceAmplitudesDBM);
                s_CountAveragedTraces = 1;
            }
            else
            {
                s_CountAveragedTraces++;
                for (int i = 0; i < Models.Chart.AveragedTraceAmplitudesDBM.Count; i++)
                {
                    Models.Chart.AveragedTraceAmplitudesDBM[i] += (Models.Chart.TraceAmplitudesDBM[i] - Models.Chart.AveragedTraceAmplitudesDBM[i]) / s_CountAveragedTraces;
                }
            }

            ClearAccumulator();

            // Not cleared first, so each row's timecourse gets one more dot per full trace.
            MonitoredItem.PopulateRows(Settings.IsStrictestChecked, Settings.IsModerateChecked, Settings.IsLenientChecked, false);
        }

        private static void ClearAccumulator()
        {
            Subscan.AccumulatorX.Clear();
            Subscan.AccumulatorY.Clear();
            Subscan.Count_Accumulator = 0;
        }

        /// <summary>
        /// Ends the scan, turns the analyzer's display back on and sets it to its full range.
        /// </summary>
        public static void OnStopScan()
        {
            AppData.IsPermittedToScan = false;
            _ = RfExplorer_LcdOnOff(1);
            OurRfExplorer.SetStartStop((ulong)(Device.MinFrequencyMHz * 1000000), (ulong)(Device.MaxFrequencyMHz * 1000000));
        }

        /// <summary>
        /// One full sweep of the range in sub-scans, shown once: trace, chart and rows.
        /// </summary>
        public static async void OnTestDemoScan()
        {
            try
            {
                AppData.IsPermittedToScan = true;

                ClearAccumulator();

                double startMHz = Settings.CurrentStartFreqMHz.Value;
                double stopMHz;
                do
                {
                    stopMHz = Math.Min(startMHz + Device.MinSpanMHz, Settings.CurrentStopFreqMHz.Value);
                    var (frequenciesMHz, amplitudesDBM) = await SweepSubscan(startMHz, stopMHz);
                    AddSubscan(frequenciesMHz, amplitudesDBM);
                    startMHz = stopMHz;
                } while (stopMHz < Settings.CurrentStopFreqMHz.Value);

                ShowFullTrace();
                await Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, true, true, false);
            }
            catch (Exception ex)
            {
                MyException(__FILE__(), __LINE__(), ex.Message);
            }
        }

        public static void OnTestRFE()
        {
            AppData.OurDataContext.OnTestSerial();
        }

        #endregion RF Explorer
    }
}

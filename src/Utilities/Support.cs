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

        public static Task<bool> OnLoadRfeModule()
        {
            return Task.FromResult(false);
        }

        public static Task<bool> OnTestConnect()
        {
            return Task.FromResult(false);
        }

        public static Task<bool> RfExplorer_LcdOnOff(int onOff)
        {
            return Task.FromResult(true);
        }

        public static Task ErrorMessage_RFExplorer_InvalidSweepSteps(int sweepPoints)
        {
            return Task.CompletedTask;
        }

        public static void OnStartScan()
        {
        }

        public static void OnStopScan()
        {
        }

        public static void OnTestDemoScan()
        {
        }

        public static void OnTestRFE()
        {
        }

        #endregion RF Explorer
    }
}

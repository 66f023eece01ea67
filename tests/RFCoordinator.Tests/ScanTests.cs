/*
 * Runs scans on an analyzer loaded through Support.OnLoadRfeModule, whose behaviour each test
 * chooses through environment variables. The tests check the spectrum chart, the trace lists in
 * Chart, the monitored rows' bar colours, readings and time-course dots, and the serial and
 * connect windows. PrepareScan puts two monitored frequencies in place and clears the traces and
 * rows. Until polls while scanning proceeds on its own, and a full trace here is 25 sub-scans of
 * 112 points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using LiveChartsCore;
using Chart = RFCoordinator.Models.Chart;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Painting;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using SkiaSharp;
using Xunit;

namespace RFCoordinator.Tests
{
    public class ScanTests
    {
        private static void Click(string name)
        {
            TestApp.ControlPanel.FindControl<Button>(name).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();
        }

        private static async Task Until(Func<bool> condition)
        {
            // Tries up to 1000 times at 20 ms apart, roughly 20 s, and the final assertion fails
            // the test if the condition never held.
            for (int i = 0; i < 1000 && !condition(); i++)
            {
                await Task.Delay(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Connects a fresh analyzer stand-in under the given environment, then restores it.
        /// </summary>
        private static async Task<bool> LoadAnalyzer(string variable = null, string value = null)
        {
            // The old value is put back in finally even if the load throws. A null old value
            // removes the variable, and with no variable the load runs under the current
            // environment.
            string old = variable == null ? null : Environment.GetEnvironmentVariable(variable);
            if (variable != null)
                Environment.SetEnvironmentVariable(variable, value);
            try
            {
                return await Support.OnLoadRfeModule();
            }
            finally
            {
                if (variable != null)
                    Environment.SetEnvironmentVariable(variable, old);
            }
        }

        /// <summary>
        /// The monitored rows hold 490 MHz (noise only) and 512 MHz (a -40 dBm signal).
        /// </summary>
        private static async Task PrepareScan()
        {
            _ = TestApp.MainWindow;
            AppData.RegistrationStatus = RegistrationStatus.IsRegistered;
            Assert.True(await LoadAnalyzer("RFE_STANDIN_SIGNALS", "512.000:-40"));
            Settings.CurrentStartFreqMHz = 470;
            Settings.CurrentStopFreqMHz = 570;
            Settings.CurrentThresholdDBM = -80;
            // All four frequency lists are cleared before two strictest frequencies are added, so
            // the moderate and lenient tiers stay empty.
            foreach (var list in new[] { Monitored.MonitoredFreqsMHz, Monitored.StrictestFreqsMHz, Monitored.ModerateFreqsMHz, Monitored.LenientFreqsMHz })
                list.Clear();
            Monitored.MonitoredFreqsMHz.AddRange(new[] { 490.0, 512.0 });
            Monitored.StrictestFreqsMHz.AddRange(new[] { 490.0, 512.0 });
            Chart.TraceFrequenciesMHz.Clear();
            Chart.TraceAmplitudesDBM.Clear();
            MonitoredItem.ClearAllRows();
        }

        private static MonitoredItem Row(int i) => Monitored.OurTableItems[i];

        /// <summary>
        /// Counts the points across all series of the row's LvChart2, giving 0 when Series is null.
        /// </summary>
        private static int TimecourseDots(int i) =>
            Row(i).Find<CartesianChart>("LvChart2").Series?.Sum(s => ((IEnumerable<WeightedPoint>)s.Values).Count()) ?? 0;

        /// <summary>
        /// Reads the stroke colour of the second series in the row's LvChart1; the casts throw if
        /// the series types differ.
        /// </summary>
        private static SKColor BarColor(int i) =>
            ((SolidColorPaint)((RowSeries<double>)Row(i).Find<CartesianChart>("LvChart1").Series.ElementAt(1)).Stroke).Color;

        [AvaloniaFact]
        public async Task StartAccumulatesSubscansIntoFullTracesFillsRowsAndStopRestoresFullRange()
        {
            await PrepareScan();

            Click("btnStart");
            // Starting a scan turns the analyzer's LCD off.
            Assert.False(Support.OurRfExplorer.LcdOn);

            // The chart draws the sub-scans as they accumulate, from the start in order.
            await Until(() => Subscan.Count_Accumulator >= 3 * 112);
            var accumulating = (ObservablePoint[])MainWindow.OurSpectrumChart.Series.First().Values;
            Assert.Equal(Subscan.Count_Accumulator, accumulating.Length);
            Assert.Equal(470, accumulating[0].X.Value, 3);

            await Until(() => Chart.TraceFrequenciesMHz.Count > 0);
            var freqs = Chart.TraceFrequenciesMHz;
            // A full trace is 25 × 112 = 2800 points, running from 470 to 570 MHz in
            // non-decreasing order.
            Assert.Equal(25 * 112, freqs.Count);
            Assert.Equal(470, freqs.First(), 3);
            Assert.Equal(570, freqs.Last(), 3);
            Assert.True(freqs.Zip(freqs.Skip(1)).All(p => p.First <= p.Second));

            // The strongest point must be within 0.05 MHz of 512 and within 3 dB of −40 dBm.
            // Series 2 must hold the whole trace.
            int peak = Chart.TraceAmplitudesDBM.IndexOf(Chart.TraceAmplitudesDBM.Max());
            Assert.Equal(512, freqs[peak], 0.05);
            Assert.InRange(Chart.TraceAmplitudesDBM[peak], -43, -37);
            Assert.Equal(freqs.Count, ((ObservablePoint[])MainWindow.OurSpectrumChart.Series.ElementAt(2).Values).Length);

            // The signal's row is red with its dBm; the noise row green; one dot per full trace.
            Assert.Equal(SKColors.Red, BarColor(1));
            // The label reads like "-40 dBm" and is parsed after the suffix is removed.
            Assert.InRange(double.Parse(((string)Row(1).Find<Label>("LblStrMonitoredAmplitudeDBM").Content).Replace(" dBm", "")), -43, -37);
            Assert.Equal(SKColors.Green, BarColor(0));
            // One dot after the first full trace, and a second only once the next trace has
            // finished.
            Assert.Equal(1, TimecourseDots(1));
            await Until(() => TimecourseDots(1) == 2);
            // A positive draw-margin height shows that the bar chart has been laid out.
            Assert.True(Row(1).Find<CartesianChart>("LvChart1").CoreChart.DrawMarginSize.Height > 0);

            Click("btnStop");
            // Stopping returns the analyzer to 50000–960000000 Hz, that is 0.05–960 MHz, and turns
            // the LCD back on. The unchanged count after 300 ms shows that accumulation has
            // stopped.
            Assert.Equal(50000ul, Support.OurRfExplorer.StartHz);
            Assert.Equal(960000000ul, Support.OurRfExplorer.StopHz);
            Assert.True(Support.OurRfExplorer.LcdOn);
            int count = Subscan.Count_Accumulator;
            await Task.Delay(300);
            Assert.Equal(count, Subscan.Count_Accumulator);
            Assert.True(TestApp.ControlPanel.FindControl<Button>("btnStart").IsVisible);
        }

        [AvaloniaFact]
        public async Task TestScanShowsOneFullTraceAndTestClearEmptiesIt()
        {
            await PrepareScan();
            // The test scan runs with IsPermittedToScan cleared and must still produce one full
            // trace.
            AppData.IsPermittedToScan = false;

            Click("BtnTestScan");
            await Until(() => Chart.TraceFrequenciesMHz.Count == 25 * 112);
            Assert.Equal(SKColors.Red, BarColor(1));
            // Waiting 300 ms without a second dot shows that the test scan took a single trace.
            await Task.Delay(300);
            Assert.Equal(1, TimecourseDots(1));

            // Clearing empties the trace, leaves one chart series and blanks the amplitude label.
            Click("BtnTestClear");
            Assert.Empty(Chart.TraceFrequenciesMHz);
            Assert.Single(MainWindow.OurSpectrumChart.Series);
            Assert.Equal("", Row(1).Find<Label>("LblStrMonitoredAmplitudeDBM").Content);
        }

        [AvaloniaFact]
        public async Task RowsRefilledWithoutClearingDropTheirChartDataAndKeepEveryRow()
        {
            await PrepareScan();
            Click("BtnTestScan");
            await Until(() => TimecourseDots(1) == 1);

            AppData.IsPermittedToScan = false;
            // With IsPermittedToScan cleared, refilling drops the row's dot but keeps its
            // frequency. With the flag set, the dot comes back from the existing trace.
            MonitoredItem.PopulateRows(true, true, true, false);
            Assert.Equal(0, TimecourseDots(1));
            Assert.Equal("512.000", Row(1).Find<Label>("LblMonitoredFreqMHz").Content);

            AppData.IsPermittedToScan = true;
            MonitoredItem.PopulateRows(true, true, true, false);
            Assert.Equal(1, TimecourseDots(1));
            // Refilling frequencies only drops both of the row's charts but keeps the label.
            MonitoredItem.PopulateFreqsOnly(true, true, true, false);
            Assert.Equal(0, TimecourseDots(1));
            Assert.Null(Row(1).Find<CartesianChart>("LvChart1").Series);
            Assert.Equal("512.000", Row(1).Find<Label>("LblMonitoredFreqMHz").Content);
        }

        [AvaloniaFact]
        public async Task RowOutsideTheTraceTakesNoReadingFromItsFirstPoints()
        {
            await PrepareScan();
            // Only the first ten points, 470.0–470.9 MHz, are at −40 dBm. Row 0 is moved to 600
            // MHz, outside the trace.
            for (int i = 0; i <= 1000; i++)
            {
                Chart.TraceFrequenciesMHz.Add(470 + i * 0.1);
                Chart.TraceAmplitudesDBM.Add(i < 10 ? -40 : -105);
            }
            Monitored.MonitoredFreqsMHz[0] = Monitored.StrictestFreqsMHz[0] = 600;
            AppData.IsPermittedToScan = true;

            MonitoredItem.PopulateRows(true, true, true);

            // Reading row 0 from the trace's first points would have made it red; instead it stays
            // transparent. Row 1 at 512 MHz reads −105 dBm and is green.
            Assert.Equal(SKColors.Transparent, BarColor(0));
            Assert.Equal(SKColors.Green, BarColor(1));
            Chart.TraceFrequenciesMHz.Clear();
            Chart.TraceAmplitudesDBM.Clear();
        }

        [AvaloniaFact]
        public async Task SpectrumChartShowsAllThreeTracesWhenAllAreSelected()
        {
            await PrepareScan();
            AppData.IsPermittedToScan = false;
            Click("BtnTestScan");
            await Until(() => Chart.TraceFrequenciesMHz.Count == 25 * 112);
            // After one full test trace, the first 112 points are copied into the accumulator so
            // that a partial trace exists as well.
            Subscan.AccumulatorX.AddRange(Chart.TraceFrequenciesMHz.Take(112));
            Subscan.AccumulatorY.AddRange(Chart.TraceAmplitudesDBM.Take(112));
            Subscan.Count_Accumulator = 112;

            await Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, true, true, true);

            var lengths = MainWindow.OurSpectrumChart.Series.OfType<LineSeries<ObservablePoint>>()
                .Select(s => (s.Values as ObservablePoint[])?.Length ?? 0).ToList();
            // The first four line series must hold 112 accumulated points, then 2 points, then two
            // full 2800-point traces.
            Assert.Equal(new[] { 112, 2, 25 * 112, 25 * 112 }, lengths.Take(4));
        }

        [AvaloniaFact]
        public async Task TestRfeShowsWhatTheAnalyzerReportsOrThatNoneAnswered()
        {
            await PrepareScan();

            Click("BtnTestRFE");
            // The serial window must show the serial number, "WSUB1G+" and the 112 sweep points,
            // with SerialStatus set to 1. Its OK button hides the window.
            string text = AppData.m_SerialWindow.Find<TextBlock>("txtSerialInfo").Text;
            Assert.Contains(Device.SerialNumber, text);
            Assert.Contains("WSUB1G+", text);
            Assert.Contains("112", text);
            Assert.Equal(1, AppData.SerialStatus);
            AppData.m_SerialWindow.Find<Button>("btnOK").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Assert.False(AppData.m_SerialWindow.IsVisible);

            var rfExplorer = Support.OurRfExplorer;
            // With no analyzer object, the same button reports that none answered and sets
            // SerialStatus to 0. The analyzer is put back right after the click.
            Support.OurRfExplorer = null;
            Click("BtnTestRFE");
            Support.OurRfExplorer = rfExplorer;
            Assert.Contains("No RF Explorer", AppData.m_SerialWindow.Find<TextBlock>("txtSerialInfo").Text);
            Assert.Equal(0, AppData.SerialStatus);
            AppData.m_SerialWindow.Close();
        }

        [AvaloniaFact]
        public async Task AnalyzerAbsentOrWithOtherSweepPointsIsRefused()
        {
            _ = TestApp.MainWindow;
            var opened = new List<Window>();
            // Records every window that opens, so that the error box can be found below.
            Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (s, e) => opened.Add((Window)s));

            // An absent analyzer makes the load fail and leaves no analyzer object. A test connect
            // then fails and shows the connect window.
            Assert.False(await LoadAnalyzer("RFE_STANDIN_ABSENT", "1"));
            Assert.Null(Support.OurRfExplorer);
            Assert.False(await Support.OnTestConnect());
            Assert.True(AppData.m_ConnectWindow.IsVisible);
            AppData.m_ConnectWindow.Close();

            // As startup joins it: Device.SweepPoints from the analyzer, then the message.
            Assert.True(await LoadAnalyzer("RFE_STANDIN_SWEEP_POINTS", "240"));
            Assert.Equal(240, Device.SweepPoints);
            // The message box must name both 240 and the required 112. Its task stays pending
            // until the box is closed.
            Task shown = Support.ErrorMessage_RFExplorer_InvalidSweepSteps(Device.SweepPoints);
            Dispatcher.UIThread.RunJobs();
            Window box = opened.Last();
            string message = string.Join(" ", box.GetLogicalDescendants().OfType<TextBlock>().Select(t => t.Text));
            Assert.Contains("240", message);
            Assert.Contains("112", message);
            Assert.False(shown.IsCompleted);
            box.Close();
            await shown;

            // A load with no variable set brings back the default of 112 sweep points.
            Assert.True(await LoadAnalyzer());
            Assert.Equal(112, Device.SweepPoints);
        }
    }
}

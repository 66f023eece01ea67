/*
 * Headless UI tests of the CSV imports and exports: reserved frequencies, channel bands, lockout
 * bands, the frequency set and the spectrum trace. Each test goes through Run, which isolates it
 * in a temp folder under a German culture. Afterwards Run restores the shared static lists, the
 * GenLock state and the control panel labels. The windows an import opens are collected, so their
 * text can be searched for reported bad lines before they are closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using Xunit;

namespace RFCoordinator.Tests
{
    public class ImportsTests
    {
        /// <summary>
        /// A new array on every read, but of the same list objects, so Run can refill the very
        /// instances a test changed; the first five are the reserved and band lists.
        /// </summary>
        private static List<double>[] SharedLists => new[]
        {
            Intermod.ReservedFrequenciesList_FrequenciesMHz,
            Intermod.ChannelBandsList_LowerFreqMHz, Intermod.ChannelBandsList_UpperFreqMHz,
            Intermod.LockoutBandsList_LowerFreqMHz, Intermod.LockoutBandsList_UpperFreqMHz,
            Monitored.MonitoredFreqsMHz, Monitored.StrictestFreqsMHz, Monitored.ModerateFreqsMHz, Monitored.LenientFreqsMHz,
            Chart.TraceFrequenciesMHz, Chart.TraceAmplitudesDBM
        };

        /// <summary>
        /// Runs the test in a temp folder with GenLock set as asked, under a culture whose decimal
        /// separator is a comma, collecting the windows it opens; then puts the shared lists,
        /// GenLock and culture back and closes those windows.
        /// </summary>
        private static void Run(bool genLocked, Action<string, List<Window>> test)
        {
            _ = TestApp.MainWindow;
            // These are copies, not references, because the test clears and refills the same
            // lists.
            List<List<double>> saved = SharedLists.Select(list => list.ToList()).ToList();
            bool wasLocked = Settings.IsGenLockChecked;
            CultureInfo culture = CultureInfo.CurrentCulture;
            string folder = Directory.CreateTempSubdirectory("imports").FullName;
            var opened = new List<Window>();
            // The class handler records every Window opened while it lives, and the using disposes
            // it when Run returns, so later tests add nothing here.
            using var handler = Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (s, e) => opened.Add((Window)s));
            SetGenLockQuietly(genLocked);
            try
            {
                // de-DE writes 512.25 as 512,25, so any parse or format that depends on the
                // current culture shows up as a failed read or a comma in the CSV.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                test(folder, opened);
            }
            finally
            {
                // Restoring in finally keeps a failed assertion from leaking the culture, list
                // contents or GenLock state into the next test.
                CultureInfo.CurrentCulture = culture;
                for (int i = 0; i < saved.Count; i++)
                {
                    SharedLists[i].Clear();
                    SharedLists[i].AddRange(saved[i]);
                }
                SetGenLockQuietly(wasLocked);
                // Refreshing the labels makes the control panel counts match the restored lists.
                TestApp.ControlPanel.UpdateControlPanelLabels();
                opened.ForEach(w => w.Close());
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// SetGenLock(false) would regenerate and open a dialog; this sets only its state.
        /// </summary>
        private static void SetGenLockQuietly(bool locked)
        {
            // The checkbox, the button's hit testing and the setting change together, so the panel
            // looks locked or unlocked as the setting says.
            TestApp.ControlPanel.FindControl<CheckBox>("chkGenLock").IsChecked = locked;
            TestApp.ControlPanel.FindControl<Button>("btn_Generate").IsHitTestVisible = !locked;
            Settings.IsGenLockChecked = locked;
        }

        /// <summary>
        /// Joins the text of every TextBlock in the windows, one per line, so a test can search for
        /// a message or a listed entry.
        /// </summary>
        private static string Texts(IEnumerable<Window> windows) =>
            string.Join("\n", windows.SelectMany(w => w.GetLogicalDescendants().OfType<TextBlock>()).Select(t => t.Text));

        private static string Label(string name) => (string)TestApp.ControlPanel.FindControl<Label>(name).Content;

        private static string WriteFile(string folder, string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static string ShowButtonText(string buttonName)
        {
            var opened = new List<Window>();
            using var handler = Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (s, e) => opened.Add((Window)s));
            // The registration status is forced to IsRegistered only around the click and then
            // restored.
            RegistrationStatus status = AppData.RegistrationStatus;
            AppData.RegistrationStatus = RegistrationStatus.IsRegistered;
            TestApp.ControlPanel.FindControl<Button>(buttonName).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            // RunJobs runs the queued dispatcher work, so any window the click posts is open
            // before it is read and closed.
            Dispatcher.UIThread.RunJobs();
            AppData.RegistrationStatus = status;
            opened.ForEach(w => w.Close());
            return Texts(opened);
        }

        [AvaloniaFact]
        public void ImportsFillTheirListsReportBadLinesRegenerateAndShowButtonsListThem()
        {
            Run(false, (folder, opened) =>
            {
                Monitored.MonitoredFreqsMHz.Clear();
                // With GenLock off, this marker being gone after the import shows that the import
                // regenerated the frequency set.
                Monitored.MonitoredFreqsMHz.Add(1.0); // never generated in the 470-570 MHz range

                Imports.ImportReservedFrequencies(WriteFile(folder, "reserved.csv", "470.5\n512.25\nabc\n\n 600 \n470.5,1\n"));
                Assert.Equal(new[] { 470.5, 512.25, 600 }, Intermod.ReservedFrequenciesList_FrequenciesMHz);
                Assert.Equal("Reserved Freqs: 3", Label("lblCountReservedFreqs"));
                Assert.DoesNotContain(1.0, Monitored.MonitoredFreqsMHz);
                Assert.Contains("Line 3: abc", Texts(opened));
                Assert.Contains("Line 6: 470.5,1", Texts(opened));
                // The imported list is also shown, numbered from 1 and with three decimals.
                Assert.Contains("[2] 512.250 MHz", Texts(opened));

                Imports.ImportChannelBands(WriteFile(folder, "channels.csv", "470,480\n500,510.5\n520;530\n"));
                Assert.Equal(new[] { 470.0, 500 }, Intermod.ChannelBandsList_LowerFreqMHz);
                Assert.Equal(new[] { 480.0, 510.5 }, Intermod.ChannelBandsList_UpperFreqMHz);
                Assert.Equal("Channel Bands: 2", Label("lblCountChannelBands"));
                Assert.Contains("Line 3: 520;530", Texts(opened));

                // A band line needs exactly two fields, so a line with three is reported.
                Imports.ImportLockoutBands(WriteFile(folder, "lockout.csv", "490,495\n1,2,3\n"));
                Assert.Equal(new[] { 490.0 }, Intermod.LockoutBandsList_LowerFreqMHz);
                Assert.Equal(new[] { 495.0 }, Intermod.LockoutBandsList_UpperFreqMHz);
                Assert.Equal("Lockout Bands: 1", Label("lblCountLockoutBands"));
                Assert.Contains("Line 2: 1,2,3", Texts(opened));

                // The expected text is formatted under de-DE, so the shown lists must use the
                // current culture's decimal separator.
                Assert.Contains(512.25.ToString("#.000"), ShowButtonText("btnShowReservedFreqs"));
                Assert.Contains(510.5.ToString("#.000"), ShowButtonText("btnShowChannelBands"));
                Assert.Contains(495.0.ToString("#.000"), ShowButtonText("btnShowLockoutBands"));
            });
        }

        [AvaloniaFact]
        public void ImportOfAFileWithoutEntriesSaysSoAndChangesNothing()
        {
            Run(true, (folder, opened) =>
            {
                Intermod.ReservedFrequenciesList_FrequenciesMHz.Clear();
                Intermod.ReservedFrequenciesList_FrequenciesMHz.Add(500);

                // A header and a blank line give no entries, so the earlier reserved list must
                // survive unchanged.
                Imports.ImportReservedFrequencies(WriteFile(folder, "empty.csv", "MHz\n\n"));

                Assert.Equal(new[] { 500.0 }, Intermod.ReservedFrequenciesList_FrequenciesMHz);
                Assert.Contains("No entries found", Texts(opened));
            });
        }

        [AvaloniaFact]
        public void RemoveEmptiesTheListsAndTheirCounts()
        {
            Run(true, (folder, opened) =>
            {
                foreach (List<double> list in SharedLists.Take(5))
                    list.AddRange(new[] { 480.0, 490.0 });
                TestApp.ControlPanel.UpdateControlPanelLabels();

                Imports.RemoveReservedFrequencies();
                Imports.RemoveChannelBands();
                Imports.RemoveLockoutBands();

                Assert.All(SharedLists.Take(5), Assert.Empty);
                Assert.Equal("Reserved Freqs: 0", Label("lblCountReservedFreqs"));
                Assert.Equal("Channel Bands: 0", Label("lblCountChannelBands"));
                Assert.Equal("Lockout Bands: 0", Label("lblCountLockoutBands"));
            });
        }

        [AvaloniaFact]
        public void ExportedFrequencySetReadsBackAsTheSameSetAndLocksGeneration()
        {
            Run(false, (folder, opened) =>
            {
                // Two strictest, one moderate and one lenient frequency; the export numbers rows
                // within each stringency, giving 1, 2, 1, 1.
                double[][] set = { new[] { 470.25, 471.5 }, new[] { 480.125 }, new[] { 490.0 } };
                List<double>[] stringencyLists = { Monitored.StrictestFreqsMHz, Monitored.ModerateFreqsMHz, Monitored.LenientFreqsMHz };
                Monitored.MonitoredFreqsMHz.Clear();
                Monitored.MonitoredFreqsMHz.AddRange(set.SelectMany(f => f));
                for (int i = 0; i < 3; i++)
                {
                    stringencyLists[i].Clear();
                    stringencyLists[i].AddRange(set[i]);
                }

                string path = Path.Combine(folder, "set.csv");
                Imports.ExportFrequencySet(path);
                Assert.Equal(new[] { "1,470.25,Strictest", "2,471.5,Strictest", "1,480.125,Moderate", "1,490,Lenient" }, File.ReadAllLines(path));

                File.AppendAllText(path, "x,1,Lenient\n1,495,Unknown\n");
                Monitored.MonitoredFreqsMHz.Clear();
                Array.ForEach(stringencyLists, list => list.Clear());
                Imports.ImportFrequencySet(path);

                Assert.Equal(set.SelectMany(f => f), Monitored.MonitoredFreqsMHz);
                for (int i = 0; i < 3; i++)
                    Assert.Equal(set[i], stringencyLists[i]);
                // Importing a set turns GenLock on, both in the setting and on the checkbox.
                Assert.True(Settings.IsGenLockChecked);
                Assert.True(TestApp.ControlPanel.FindControl<CheckBox>("chkGenLock").IsChecked);
                Assert.Equal("Frequency Set: 4", Label("lblCountFrequencySet"));
                // The first table row shows the first frequency with three decimals in the current
                // culture.
                Assert.Equal(470.25.ToString("#.000"), Monitored.OurTableItems[0].FindControl<Label>("LblMonitoredFreqMHz").Content);
                Assert.Contains("Line 5: x,1,Lenient", Texts(opened));
                Assert.Contains("Line 6: 1,495,Unknown", Texts(opened));
            });
        }

        [AvaloniaFact]
        public void ExportedTraceHoldsTheTracePoints()
        {
            Run(true, (folder, opened) =>
            {
                Chart.TraceFrequenciesMHz.Clear();
                Chart.TraceFrequenciesMHz.AddRange(new[] { 470.0, 470.5, 471 });
                Chart.TraceAmplitudesDBM.Clear();
                Chart.TraceAmplitudesDBM.AddRange(new[] { -100, -60.5, -99.25 });

                string path = Path.Combine(folder, "trace.csv");
                Imports.ExportSpectrumTrace(path);

                // The values are written in invariant form, so 470.0 becomes 470 and no comma
                // appears even under de-DE.
                Assert.Equal(new[] { "470,-100", "470.5,-60.5", "471,-99.25" }, File.ReadAllLines(path));
            });
        }
    }
}

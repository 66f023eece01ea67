/*
 * Drives the control panel of a headless Avalonia main window to check frequency-set generation
 * from end to end. The results are checked in the Monitored lists, the spectrum chart's scatter
 * dots, the monitored table rows, the Smart Frequency Set dialog text and the clipboard. Helpers
 * raise click and lost-focus events and then run the UI dispatcher's queued jobs, so handlers have
 * settled before anything is asserted. The tests share static state (Settings, Device, the
 * Intermod band lists, the Chart traces), so those that change it put it back in finally blocks,
 * mostly by resetting the 470–570 MHz range and generating again. The last test calls
 * IntermodCalculator.PrepCandidates directly to check candidate preparation and its error codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ImdSharp;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.ViewModels;
using Xunit;

namespace RFCoordinator.Tests
{
    public class IntermodTests
    {
        /// <summary>
        /// Minimum spacing in MHz that the tests require between any two generated frequencies, and
        /// between a strictest frequency and a third-order product. The comparisons subtract 1e-9
        /// so that a gap of exactly this size still passes despite floating-point rounding: 470.000
        /// and 470.299 pass, but 470.000 and 470.298 fail.
        /// </summary>
        private const double DeltaMHz = 0.299;

        /// <summary>
        /// Avalonia's FindControl returns null when no control has that name, so a misspelt name
        /// shows up later as a null reference rather than failing here.
        /// </summary>
        private static T Find<T>(string name) where T : Control => TestApp.ControlPanel.FindControl<T>(name);

        private static void Click(Control control)
        {
            // Raising ClickEvent runs the click handlers without pointer input, and RunJobs then
            // drains whatever they posted to the UI thread.
            control.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();
        }

        private static void Edit(string name, decimal value)
        {
            // Setting Value is followed by a LostFocus event, as when the user leaves the field,
            // so handlers attached to focus loss run as well; RunJobs lets them finish.
            var num = Find<NumericUpDown>(name);
            num.Value = value;
            num.RaiseEvent(new RoutedEventArgs(InputElement.LostFocusEvent));
            Dispatcher.UIThread.RunJobs();
        }

        /// <summary>The Smart Frequency Set dialog, answered with the given button.</summary>
        private static string AnswerDialog(string button)
        {
            // The newest window owned by the main window is taken as the dialog, and the title
            // check fails the test if some other window opened last.
            Window dialog = TestApp.MainWindow.OwnedWindows.Last();
            Assert.Equal("Smart Frequency Set", dialog.Title);
            // The message is read from the TextBlock inside the first ScrollViewer before the
            // button is clicked; the cast throws if that content is not a TextBlock.
            string text = ((TextBlock)dialog.GetVisualDescendants().OfType<ScrollViewer>().First().Content).Text;
            // First throws when no button in the dialog carries the given name, such as "btnYes"
            // or "btnNo".
            Click(dialog.GetVisualDescendants().OfType<Button>().First(b => b.Name == button));
            return text;
        }

        /// <summary>
        /// Gives the X values of the series-th scatter series of weighted points, in order. The
        /// result is an empty list when that series' Values is not a weighted-point sequence, for
        /// example null; ElementAt throws if there are fewer such series.
        /// </summary>
        private static List<double> Dots(int series) =>
            (MainWindow.OurSpectrumChart.Series.OfType<ScatterSeries<WeightedPoint>>().ElementAt(series).Values
                as IEnumerable<WeightedPoint>)?.Select(p => p.X.Value).ToList() ?? new List<double>();

        /// <summary>
        /// Gives the frequency labels of the monitored table rows in table order, leaving out empty
        /// labels so that unused rows drop away.
        /// </summary>
        private static List<string> Rows() =>
            Monitored.OurTableItems.Select(r => r.FindControl<Label>("LblMonitoredFreqMHz").Content as string)
                .Where(s => !string.IsNullOrEmpty(s)).ToList();

        /// <summary>Generate, as the button does it; the dialog's answer ends the click.</summary>
        private static string Generate(string answer = "btnNo")
        {
            // The discarded read of TestApp.MainWindow comes first so that whatever that property
            // prepares is in place before the panel is clicked.
            _ = TestApp.MainWindow;
            // Registered status is set before the click so that the generate handler runs as it
            // would for a registered user.
            AppData.RegistrationStatus = RegistrationStatus.IsRegistered;
            Click(Find<Button>("btn_Generate"));
            return AnswerDialog(answer);
        }

        /// <summary>
        /// Device minimum and maximum saved by SetDevice and written back by RestoreRange. Calling
        /// SetDevice twice without a restore in between would overwrite the saved pair with the
        /// test values.
        /// </summary>
        private static (double, double) s_device;

        /// <summary>The analyzer's range, as a connect fills it, and the controls as App fills them.</summary>
        private static void SetDevice()
        {
            s_device = (Device.MinFrequencyMHz, Device.MaxFrequencyMHz);
            Device.MinFrequencyMHz = 0.05;
            Device.MaxFrequencyMHz = 960;
            // Refreshes the panel's controls after the device limits are set to 0.05–960 MHz.
            TestApp.ControlPanel.UpdateControlPanelUI();
        }

        [AvaloniaFact]
        public async Task GenerateShowsRankedImdFreeSetInRowsDotsAndDialog()
        {
            // The last assertion of this test expects the Yes answer to have put the set on the
            // clipboard.
            string text = Generate("btnYes");

            var strictest = Monitored.StrictestFreqsMHz;
            var all = Monitored.MonitoredFreqsMHz;
            Assert.NotEmpty(strictest);
            Assert.NotEmpty(Monitored.ModerateFreqsMHz);
            // The full list must be the three tiers joined in the order strictest, moderate,
            // lenient, so a frequency's position gives its rank.
            Assert.Equal(strictest.Concat(Monitored.ModerateFreqsMHz).Concat(Monitored.LenientFreqsMHz), all);
            Assert.Equal(all.Count, all.Distinct().Count());
            Assert.All(all, f => Assert.InRange(f, 470, 570));

            // After sorting, each adjacent gap must be at least DeltaMHz.
            var sorted = all.OrderBy(f => f).ToList();
            for (int i = 1; i < sorted.Count; i++)
                Assert.True(sorted[i] - sorted[i - 1] >= DeltaMHz - 1e-9, $"{sorted[i - 1]} and {sorted[i]}");
            // For each ordered pair (a, b) of strictest frequencies, the products a+b−c for every
            // other c, plus 2a−b, must stay at least DeltaMHz from every strictest frequency. The
            // swapped pair covers 2b−a. For example, a=480, b=490 and c=500 give 470, and 2a−b is
            // also 470.
            foreach (double a in strictest)
                foreach (double b in strictest.Where(b => b != a))
                {
                    var products = strictest.Where(c => c != a && c != b).Select(c => a + b - c).Append(2 * a - b);
                    Assert.DoesNotContain(products, p => strictest.Any(m => Math.Abs(p - m) < DeltaMHz - 1e-9));
                }

            // Scatter series 0 holds the strictest tier and series 1 the moderate tier. The rows
            // show the first OurTableItems.Count frequencies in "#.000" format, so 512 becomes
            // "512.000".
            Assert.Equal(strictest, Dots(0));
            Assert.Equal(Monitored.ModerateFreqsMHz, Dots(1));
            Assert.Equal(all.Take(Monitored.OurTableItems.Count).Select(f => f.ToString("#.000")), Rows());

            // The dialog numbers its entries, the top-ranked one as "[1] <frequency> MHz".
            Assert.Contains("[1] " + strictest[0].ToString("#.000") + " MHz", text);
            Assert.Contains(all.Last().ToString("#.000"), await TestApp.MainWindow.Clipboard.TryGetTextAsync());
        }

        [AvaloniaFact]
        public void StartAndStopEditsUnderMinimumSpanAreClampedInsideTheDevice()
        {
            // SetDevice widens the device limits before the first set is generated in the default
            // range.
            SetDevice();
            Generate();
            try
            {
                // With the stop at 570, a start of 568 leaves only 2 MHz. The stop is pushed up to
                // 572, giving a 4 MHz span, and the stop control shows it too. The regenerated set
                // lies within 568–572.
                Edit("NumStartFreq", 568);

                Assert.Equal(568, Settings.CurrentStartFreqMHz);
                Assert.Equal(572, Settings.CurrentStopFreqMHz);
                Assert.Equal(572m, Find<NumericUpDown>("NumStopFreq").Value);
                Assert.NotEmpty(Monitored.MonitoredFreqsMHz);
                Assert.All(Monitored.MonitoredFreqsMHz, f => Assert.InRange(f, 568, 572));

                // No room for the minimum span above a start near the top, nor below a stop near
                // the bottom: the range stays as it was.
                Edit("NumStartFreq", 958);
                // 958 + 4 = 962 would pass the 960 MHz device maximum, so the start edit is
                // refused.
                Assert.Equal((568.0, 572.0), (Settings.CurrentStartFreqMHz, Settings.CurrentStopFreqMHz));
                // A stop of 2 MHz leaves no room for 4 MHz above the 0.05 MHz minimum. The start
                // control keeps 568 rather than moving down.
                Edit("NumStopFreq", 2);
                Assert.Equal((568.0, 572.0), (Settings.CurrentStartFreqMHz, Settings.CurrentStopFreqMHz));
                Assert.Equal(568m, Find<NumericUpDown>("NumStartFreq").Value);
            }
            finally
            {
                RestoreRange();
            }
        }

        [AvaloniaFact]
        public void GenLockKeepsTheSetThroughEditsAndUnlockingRegeneratesAndShowsIt()
        {
            SetDevice();
            Generate();
            var kept = Monitored.MonitoredFreqsMHz.ToList();
            var genLock = Find<CheckBox>("chkGenLock");
            try
            {
                // IsChecked is set by hand because a raised ClickEvent does not toggle the box;
                // the click handler then reads the new state.
                genLock.IsChecked = true;
                Click(genLock);
                // While the lock is on, neither the stop edit nor the threshold edit may replace
                // the set.
                Edit("NumStopFreq", 520);
                Edit("NumThreshold", -70);
                Assert.Equal(kept, Monitored.MonitoredFreqsMHz);

                // Unlocking regenerates within the 470–520 range left by the stop edit and opens
                // the dialog. The dialog must list the last frequency of the new set and is
                // answered No.
                genLock.IsChecked = false;
                Click(genLock);
                Assert.False(Settings.IsGenLockChecked);
                Assert.All(Monitored.MonitoredFreqsMHz, f => Assert.InRange(f, 470, 520));
                Assert.Contains(Monitored.MonitoredFreqsMHz.Last().ToString("#.000"), AnswerDialog("btnNo"));
            }
            finally
            {
                // Clears the lock in both the control and Settings and restores the −80 dBm
                // threshold before the range is reset.
                genLock.IsChecked = false;
                Settings.IsGenLockChecked = false;
                Edit("NumThreshold", -80);
                RestoreRange();
            }
        }

        [AvaloniaFact]
        public void UnlockingBeforeAnySetWhileGenerationFailsReportsTheConflict()
        {
            _ = TestApp.MainWindow;
            var panel = TestApp.ControlPanel;
            // A freshly built panel has made no set, so unlocking it happens before any set
            // exists. The finally block writes the original panel back into
            // MainWindowViewModel._ourControlPanel.
            var fresh = new ControlPanel();
            var opened = new List<Window>();
            // Records every window that opens anywhere; the using declaration removes the handler
            // when the method ends.
            using var handler = Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (s, e) => opened.Add((Window)s));
            // A reserved 485.5 MHz inside the 485–486 MHz lockout is the conflict that makes
            // generation fail.
            Intermod.ReservedFrequenciesList_FrequenciesMHz.Add(485.5);
            Intermod.LockoutBandsList_LowerFreqMHz.Add(485);
            Intermod.LockoutBandsList_UpperFreqMHz.Add(486);
            try
            {
                // The box is left unchecked, so this click acts as an unlock.
                Click(fresh.FindControl<CheckBox>("chkGenLock"));

                Assert.False(Settings.IsGenLockChecked);
                // Assert.Single also fails if any other window opened, so exactly one error window
                // must appear.
                Assert.Equal("INTERMOD ERROR", Assert.Single(opened).Title);
            }
            finally
            {
                opened.ForEach(w => w.Close());
                MainWindowViewModel._ourControlPanel = panel;
                Intermod.ReservedFrequenciesList_FrequenciesMHz.Clear();
                Intermod.LockoutBandsList_LowerFreqMHz.Clear();
                Intermod.LockoutBandsList_UpperFreqMHz.Clear();
            }
        }

        [AvaloniaFact]
        public void ThresholdEditTakesTheTracesOccupiedFrequenciesOut()
        {
            Generate();
            // Index 1 needs at least two strictest frequencies from the generation above.
            double occupied = Monitored.StrictestFreqsMHz[1];
            // Builds a 1001-point trace from 470 to 570 MHz in 0.1 MHz steps, at −40 dBm within
            // 0.05 MHz of the chosen frequency and at −105 dBm everywhere else.
            for (int i = 0; i <= 1000; i++)
            {
                Chart.TraceFrequenciesMHz.Add(470 + i * 0.1);
                Chart.TraceAmplitudesDBM.Add(Math.Abs(470 + i * 0.1 - occupied) < 0.05 ? -40 : -105);
            }
            try
            {
                // A −80 dBm threshold lies between −105 and −40, so only the points near the
                // chosen frequency count as occupied when the set is regenerated.
                Edit("NumThreshold", -80);

                Assert.NotEmpty(Monitored.MonitoredFreqsMHz);
                Assert.DoesNotContain(Monitored.MonitoredFreqsMHz, f => Math.Abs(f - occupied) < 1e-6);
            }
            finally
            {
                // Empties the trace and generates again so that later tests do not inherit a set
                // shaped by it.
                Chart.TraceFrequenciesMHz.Clear();
                Chart.TraceAmplitudesDBM.Clear();
                Generate();
            }
        }

        [AvaloniaFact]
        public void StringencyCheckBoxesFilterRowsAndDots()
        {
            Generate();
            var strictest = Find<CheckBox>("chkStrictest");
            try
            {
                // Unchecked by hand and then clicked, as with the gen-lock box.
                strictest.IsChecked = false;
                Click(strictest);

                // Scatter series 0 becomes empty and the rows now begin with the moderate
                // frequencies.
                Assert.Empty(Dots(0));
                Assert.Equal(Monitored.ModerateFreqsMHz, Dots(1));
                Assert.Equal(Monitored.ModerateFreqsMHz.Select(f => f.ToString("#.000")), Rows().Take(Monitored.ModerateFreqsMHz.Count));
            }
            finally
            {
                strictest.IsChecked = true;
                Click(strictest);
            }
            // After re-checking, the strictest dots come back.
            Assert.Equal(Monitored.StrictestFreqsMHz, Dots(0));
        }

        [AvaloniaFact]
        public void PrepCandidatesKeepsClearOfReservedLockoutsAndConflictsGiveTheirCode()
        {
            var reserved = Intermod.ReservedFrequenciesList_FrequenciesMHz;
            var channelLower = Intermod.ChannelBandsList_LowerFreqMHz;
            var channelUpper = Intermod.ChannelBandsList_UpperFreqMHz;
            var lockoutLower = Intermod.LockoutBandsList_LowerFreqMHz;
            var lockoutUpper = Intermod.LockoutBandsList_UpperFreqMHz;
            string message = "";
            // Each call uses a new calculator so that no candidate state carries over. The
            // captured message keeps the text from the latest call, and the candidates come back
            // in Hz as ulong.
            ErrorCode Prep(out ulong[] candidatesHz)
            {
                var calc = new IntermodCalculator();
                ErrorCode code = calc.PrepCandidates(true, false, false, ServiceMode.Smart_NoImport, ref message);
                candidatesHz = calc.aulCandidatesHz;
                return code;
            }
            try
            {
                // Sets up channels at 480–490 and 500–510 MHz, a lockout at 485–486 MHz, and
                // reserved frequencies at 481 and 482 MHz.
                channelLower.AddRange(new[] { 480.0, 500.0 });
                channelUpper.AddRange(new[] { 490.0, 510.0 });
                lockoutLower.Add(485);
                lockoutUpper.Add(486);
                reserved.AddRange(new[] { 481.0, 482.0 });
                Assert.Equal(ErrorCode.NoError, Prep(out ulong[] candidatesHz));
                var mhz = candidatesHz.Select(f => f / 1e6).ToList();
                // The reserved pair gives the products 2·481−482 = 480 and 2·482−481 = 483. The
                // first candidate is therefore 480.3, the first point more than 0.299 above 480.
                Assert.Equal(480.3, mhz[0], 6);
                Assert.Contains(500.0, mhz);
                // No candidate may lie in the 490–500 gap between channels, in the lockout, or
                // above the top channel.
                Assert.DoesNotContain(mhz, f => (f > 490 && f < 500) || (f >= 485 && f <= 486) || f > 510);
                Assert.DoesNotContain(mhz, f => new[] { 481.0, 482.0, 480.0, 483.0 }.Any(r => Math.Abs(f - r) < 0.299));

                // 520 lies outside both channels.
                reserved.Add(520);
                Assert.Equal(ErrorCode.Conflict_Between_Reserved_Frequencies_and_Channel_Bands, Prep(out _));
                // 485.5 lies inside a channel but within the lockout.
                reserved[2] = 485.5;
                Assert.Equal(ErrorCode.Conflict_Between_Reserved_Frequencies_and_Lockout_Bands, Prep(out _));
                // A 499–511 lockout covers the whole 500–510 channel. The reserved 485.5 is still
                // in place, so the expected code shows that this conflict is reported ahead of the
                // reserved-versus-lockout one.
                lockoutLower.Add(499);
                lockoutUpper.Add(511);
                Assert.Equal(ErrorCode.Conflict_Between_Channel_Bands_and_LockoutBands, Prep(out _));
                Assert.Contains("channel band", message);

                reserved.Clear();
                lockoutLower.Clear();
                lockoutUpper.Clear();
                // Leaves a single 600–610 MHz channel with nothing reserved or locked out.
                channelLower[0] = 600;
                channelUpper[0] = 610;
                channelLower.RemoveAt(1);
                channelUpper.RemoveAt(1);
                Assert.Equal(ErrorCode.Prep_Dynamic_Frequencies, Prep(out _));
                // A second lower edge with no matching upper edge leaves the two channel lists
                // with different counts.
                channelLower.Add(700);
                Assert.Equal(ErrorCode.Internal_Error, Prep(out _));

                // The start moves to 570 while the mismatched lists are still in place.
                Settings.CurrentStartFreqMHz = 570;
                Assert.Equal(ErrorCode.Unknown, Prep(out _));
            }
            finally
            {
                // Every band list is shared static state, so each one is emptied whatever the
                // outcome.
                foreach (var list in new[] { reserved, channelLower, channelUpper, lockoutLower, lockoutUpper })
                    list.Clear();
                Settings.CurrentStartFreqMHz = 470;
            }
        }

        /// <summary>
        /// Restores the saved device limits, sets the settings and both controls back to 470–570,
        /// and generates again so that later tests start from a fresh set. The control values are
        /// set without a LostFocus event, so no edit handler runs for them.
        /// </summary>
        private static void RestoreRange()
        {
            (Device.MinFrequencyMHz, Device.MaxFrequencyMHz) = s_device;
            Settings.CurrentStartFreqMHz = 470;
            Settings.CurrentStopFreqMHz = 570;
            Find<NumericUpDown>("NumStartFreq").Value = 470;
            Find<NumericUpDown>("NumStopFreq").Value = 570;
            Generate();
        }
    }
}

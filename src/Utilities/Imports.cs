/*
 * Moves the frequency plan between CSV files and the static models. An import parses every line
 * through ReadCsvFile with a line parser for that kind of file, and replaces the target lists only
 * when at least one line parsed; it then refreshes the control panel's counts and regenerates the
 * set. A set import instead installs the parsed set and locks generation. Removing lists clears
 * them and regenerates the same way, and exports write the current trace or set with
 * invariant-culture numbers so that a decimal comma cannot break the columns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Platform.Storage;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using RFCoordinator.ViewModels;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// The File and Imports menus: CSV files in and out, in MHz with the invariant culture. Each menu
    /// method asks for the file and passes its local path to the method of the same name that does the work.
    /// </summary>
    public static class Imports
    {
        private static readonly FilePickerFileType CsvFiles = new FilePickerFileType("CSV files") { Patterns = new[] { "*.csv" } };

        /// <summary>
        /// The method group converts to Action&lt;string&gt;, so it binds to the overload that
        /// takes the path.
        /// </summary>
        public static Task ImportReservedFrequencies() => OpenCsvFile("Import Reserved Frequencies", ImportReservedFrequencies);
        public static Task ImportChannelBands() => OpenCsvFile("Import Channel Bands", ImportChannelBands);
        public static Task ImportLockoutBands() => OpenCsvFile("Import Lockout Bands", ImportLockoutBands);
        public static Task ImportFrequencySet() => OpenCsvFile("Import Smart Frequency Set", ImportFrequencySet);
        public static Task ExportSpectrumTrace() => SaveCsvFile("Export Spectrum Trace", "SpectrumTrace.csv", ExportSpectrumTrace);
        public static Task ExportFrequencySet() => SaveCsvFile("Export Smart Frequency Set", "SmartFrequencySet.csv", ExportFrequencySet);

        /// <summary>
        /// Clears the lists at once and returns an already completed task.
        /// </summary>
        public static Task RemoveReservedFrequencies() => RemoveLists(Intermod.ReservedFrequenciesList_FrequenciesMHz);
        public static Task RemoveChannelBands() => RemoveLists(Intermod.ChannelBandsList_LowerFreqMHz, Intermod.ChannelBandsList_UpperFreqMHz);
        public static Task RemoveLockoutBands() => RemoveLists(Intermod.LockoutBandsList_LowerFreqMHz, Intermod.LockoutBandsList_UpperFreqMHz);

        public static void ImportReservedFrequencies(string path)
        {
            ImportLists("Reserved Frequencies", path, Intermod.ReservedFrequenciesList_FrequenciesMHz);
        }

        public static void ImportChannelBands(string path)
        {
            // Each line must hold exactly two values, lower then upper MHz. Both lists are filled
            // from the same rows, so index i in each list describes band i.
            ImportLists("Channel Bands", path, Intermod.ChannelBandsList_LowerFreqMHz, Intermod.ChannelBandsList_UpperFreqMHz);
        }

        public static void ImportLockoutBands(string path)
        {
            ImportLists("Lockout Bands", path, Intermod.LockoutBandsList_LowerFreqMHz, Intermod.LockoutBandsList_UpperFreqMHz);
        }

        /// <summary>
        /// Writes the last full trace, "MHz,dBm" a line.
        /// </summary>
        public static void ExportSpectrumTrace(string path)
        {
            // Pairs each frequency with the amplitude at the same index, so the two trace lists
            // must be equally long; a point at 470.5 MHz and -85.2 dBm gives 470.5,-85.2.
            File.WriteAllLines(path, Chart.TraceFrequenciesMHz.Select((f, i) =>
                string.Format(CultureInfo.InvariantCulture, "{0},{1}", f, Chart.TraceAmplitudesDBM[i])).ToList());
        }

        /// <summary>
        /// Writes the set, "rank,MHz,stringency" a line; the rank restarts at 1 for each stringency,
        /// as the control panel shows it.
        /// </summary>
        public static void ExportFrequencySet(string path)
        {
            // One counter per Stringency value, with index 0 counting frequencies found in no
            // list; the order strictest, moderate, strictest gives ranks 1, 1 and 2.
            int[] ranks = new int[4];
            File.WriteAllLines(path, Monitored.MonitoredFreqsMHz.Select(f =>
            {
                // The frequency is passed as ToString writes it, because GetStringency compares
                // that same text.
                Stringency stringency = Support.GetStringency(f.ToString());
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", ++ranks[(int)stringency], f, stringency);
            }).ToList());
        }

        /// <summary>
        /// Reads a set written by ExportFrequencySet as the current set, in the file's order, and
        /// locks generation so that it is kept.
        /// </summary>
        public static void ImportFrequencySet(string path)
        {
            // When nothing parsed, the current set is left as it is, and ReadCsvFile has already
            // reported this.
            List<double[]> rows = ReadCsvFile("Import Smart Frequency Set", path, ParseSetLine);
            if (rows.Count == 0)
                return;

            // Index 0 is null so that a stringency's numeric value indexes its own list;
            // ParseSetLine yields only 1 to 3, so the null slot is never used.
            List<double>[] stringencyLists = { null, Monitored.StrictestFreqsMHz, Monitored.ModerateFreqsMHz, Monitored.LenientFreqsMHz };
            Monitored.MonitoredFreqsMHz.Clear();
            foreach (List<double> list in stringencyLists.Skip(1))
                list.Clear();
            foreach (double[] row in rows)
            {
                Monitored.MonitoredFreqsMHz.Add(row[0]);
                // row[1] holds the stringency as a double, and the cast back picks its list.
                stringencyLists[(int)row[1]].Add(row[0]);
            }

            ControlPanel controlPanel = MainWindowViewModel._ourControlPanel;
            controlPanel.SetGenLock(true);
            controlPanel.UpdateControlPanelLabels();
            MonitoredItem.PopulateFreqsOnly(Settings.IsStrictestChecked, Settings.IsModerateChecked, Settings.IsLenientChecked, true);
            // This is not awaited, so the method returns before the chart is redrawn.
            _ = Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, false, true, false);
        }

        /// <summary>
        /// Shows the list in a message box without waiting for it.
        /// </summary>
        public static void DisplayImportedCsvFile(string title, string text)
        {
            // 500 and 800 are the box's maximum width and height.
            Support.MyMessageBox(title, text, 500, 800);
        }

        private static async Task OpenCsvFile(string title, Action<string> import)
        {
            try
            {
                var files = await AppData.m_MainWindow.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
                {
                    Title = title,
                    FileTypeFilter = new[] { CsvFiles, FilePickerFileTypes.All }
                });
                // An empty list means the picker was cancelled, and only the first chosen file is
                // used.
                if (files.Count > 0)
                    import(files[0].TryGetLocalPath());
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
            }
        }

        private static async Task SaveCsvFile(string title, string suggestedFileName, Action<string> export)
        {
            try
            {
                var file = await AppData.m_MainWindow.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
                {
                    Title = title,
                    SuggestedFileName = suggestedFileName,
                    DefaultExtension = "csv",
                    FileTypeChoices = new[] { CsvFiles }
                });
                // The file is null when the picker was cancelled.
                if (file != null)
                    export(file.TryGetLocalPath());
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
            }
        }

        /// <summary>
        /// Replaces the lists with the file's lines of one MHz value per list, lists it, updates
        /// the control panel's counts and regenerates the set.
        /// </summary>
        private static void ImportLists(string title, string path, params List<double>[] lists)
        {
            // Each line must have one field per target list, so a reserved-frequency line with two
            // values is rejected.
            List<double[]> rows = ReadCsvFile("Import " + title, path, fields => ParseMHz(fields, lists.Length));
            if (rows.Count == 0)
                return;

            for (int i = 0; i < lists.Length; i++)
            {
                lists[i].Clear();
                // AddRange enumerates the Select at once, while i still holds this list's index.
                lists[i].AddRange(rows.Select(row => row[i]));
            }
            // Lists one line per row, such as [1] 470.000-478.000 MHz for a band or [2] 512.125
            // MHz for a reserved frequency.
            DisplayImportedCsvFile(title, string.Join(Environment.NewLine, rows.Select((row, n) => string.Format("[{0}] {1} MHz", n + 1,
                string.Join("-", row.Select(f => f.ToString("0.000", CultureInfo.InvariantCulture)))))));
            OnListsChanged();
        }

        private static Task RemoveLists(params List<double>[] lists)
        {
            foreach (List<double> list in lists)
                list.Clear();
            OnListsChanged();
            return Task.CompletedTask;
        }

        private static void OnListsChanged()
        {
            MainWindowViewModel._ourControlPanel.UpdateControlPanelLabels();
            MainWindowViewModel._ourControlPanel.OnGenerateFrequencySet();
        }

        /// <summary>
        /// The file's non-blank lines, split at commas and parsed by parseLine (null for a line
        /// that does not parse). Lines that do not parse are reported and left out; a file that
        /// gives nothing is reported too.
        /// </summary>
        private static List<double[]> ReadCsvFile(string title, string path, Func<string[], double[]> parseLine)
        {
            List<double[]> rows = new List<double[]>();
            List<string> badLines = new List<string>();
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                // Lines holding only whitespace are skipped without being reported, but they still
                // count in the line numbers.
                if (lines[i].Trim().Length == 0)
                    continue;
                // Fields are trimmed, so 470.5 with spaces around it still parses.
                double[] row = parseLine(lines[i].Split(',').Select(field => field.Trim()).ToArray());
                if (row == null)
                    badLines.Add(string.Format("Line {0}: {1}", i + 1, lines[i]));
                else
                    rows.Add(row);
            }

            // Neither box is waited for, so a file with only bad lines shows both.
            if (badLines.Count > 0)
                Support.MyMessageBox(title, "These lines of " + path + " do not parse and were not taken:" + Environment.NewLine
                                            + string.Join(Environment.NewLine, badLines), 500, 800);
            if (rows.Count == 0)
                Support.MyMessageBox(title, "No entries found in " + path + "; nothing was changed.", 500, 800);
            return rows;
        }


        private static double[] ParseMHz(string[] fields, int count)
        {
            double[] values = new double[count];
            // A field count other than the expected one rejects the line, such as 470,478 where
            // one value is wanted.
            if (fields.Length != count)
                return null;
            for (int i = 0; i < count; i++)
            {
                // NumberStyles.Float allows a sign, a decimal point and an exponent, but no
                // thousands separators.
                if (!double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return null;
            }
            return values;
        }

        /// <summary>
        /// "rank,MHz,stringency" gives { MHz, stringency }.
        /// </summary>
        private static double[] ParseSetLine(string[] fields)
        {
            // The rank must be an integer but is discarded, because file order decides the set's
            // order. Enum.TryParse also accepts a number, so 2 reads as Moderate, while None and
            // numbers past Lenient are refused.
            if (fields.Length == 3 && int.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out _)
                && double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double freqMHz)
                && Enum.TryParse(fields[2], out Stringency stringency) && stringency > Stringency.None && stringency <= Stringency.Lenient)
                return new double[] { freqMHz, (double)stringency };
            return null;
        }
    }
}

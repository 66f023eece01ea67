using System.Threading.Tasks;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// TODO(imports issue).
    /// </summary>
    public static class Imports
    {
        public static Task ImportReservedFrequencies() => Task.CompletedTask;
        public static Task ImportChannelBands() => Task.CompletedTask;
        public static Task ImportLockoutBands() => Task.CompletedTask;
        public static Task RemoveReservedFrequencies() => Task.CompletedTask;
        public static Task RemoveChannelBands() => Task.CompletedTask;
        public static Task RemoveLockoutBands() => Task.CompletedTask;
        public static Task ExportSpectrumTrace() => Task.CompletedTask;
        public static Task ExportFrequencySet() => Task.CompletedTask;
        public static Task ImportFrequencySet() => Task.CompletedTask;

        public static void DisplayImportedCsvFile(string title, string text)
        {
        }
    }
}

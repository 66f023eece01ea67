// STAND-IN for the maker's licensing library (namespace Avalonia.Common). It composes where the
// persisted licence files live; its licence server always refuses, and it never opens a connection.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Avalonia.Common
{
    public static class PersistedLicenseKey
    {
        /// <summary>
        /// One per-user folder named after the application, holding the licence (.lic), its
        /// information (.json) and the debug marker (.debug).
        /// </summary>
        public static void ComposePersistedLicenseKeyFolderAndFiles(string app, ref string folder, ref string lic, ref string info, ref string debug)
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), app);
            lic = Path.Combine(folder, app + ".lic");
            info = Path.Combine(folder, app + ".json");
            debug = Path.Combine(folder, app + ".debug");
        }
    }

    /// <summary>
    /// The licence server. This stand-in reaches no server: every question is answered no.
    /// </summary>
    public static class Licensor
    {
        public enum WhichAWSAccount { AWS_A, AWS_B }

        public static Task<bool> CanConnectToInternet() => Task.FromResult(false);

        public static Task<bool> CanAccessAmazonS3(WhichAWSAccount account) => Task.FromResult(false);

        /// <summary>
        /// Whether the server holds a licence for the device's serial in the persisted files, or,
        /// in trial mode, grants it another trial launch. Always refused.
        /// </summary>
        public static Task<bool> IsRegistered(string serialNumber, bool isTrial, string licFile, string infoFile) => Task.FromResult(false);
    }

    public static class S3Utils
    {
        public static string __FILE__([CallerFilePath] string file = "") => file;

        public static int __LINE__([CallerLineNumber] int line = 0) => line;
    }
}

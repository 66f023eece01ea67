// STAND-IN for the maker's licensing library (Avalonia.Common). TODO(licence issue).
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Avalonia.Common
{
    public static class PersistedLicenseKey
    {
        public static void ComposePersistedLicenseKeyFolderAndFiles(string app, ref string folder, ref string lic, ref string info, ref string debug)
        {
        }
    }

    public static class Licensor
    {
        public enum WhichAWSAccount { AWS_A, AWS_B }

        public static Task<bool> CanConnectToInternet() => Task.FromResult(false);

        public static Task<bool> CanAccessAmazonS3(WhichAWSAccount account) => Task.FromResult(false);
    }

    public static class S3Utils
    {
        public static string __FILE__([CallerFilePath] string file = "") => file;

        public static int __LINE__([CallerLineNumber] int line = 0) => line;
    }
}

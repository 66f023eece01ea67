namespace RFCoordinator.Utilities
{
    /// <summary>
    /// TODO(help issue).
    /// </summary>
    public static class USBSerialDriver
    {
        public static bool CheckInstalledSerialDrivers(ref string info) => false;

        public static bool CheckLoadedSerialDrivers(ref string info) => false;
    }
}

namespace RFCoordinator.Models
{
    /// <summary>
    /// What the connected analyzer reports about itself; filled on connect.
    /// </summary>
    public static class Device
    {
        public static string SerialNumber;
        public static string RadioModule;
        public static double MinFrequencyMHz;
        public static double MaxFrequencyMHz;
        public static int SweepPoints;

        public static double MinSpanMHz = 4;
        public static double MaxSpanMHz = 100;
    }
}

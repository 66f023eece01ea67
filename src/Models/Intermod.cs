using System.Collections.Generic;

namespace RFCoordinator.Models
{
    /// <summary>
    /// The imported reserved frequencies, channel bands and lockout bands, in MHz.
    /// </summary>
    public static class Intermod
    {
        public static List<double> ReservedFrequenciesList_FrequenciesMHz = new List<double>();
        public static List<double> ChannelBandsList_LowerFreqMHz = new List<double>();
        public static List<double> ChannelBandsList_UpperFreqMHz = new List<double>();
        public static List<double> LockoutBandsList_LowerFreqMHz = new List<double>();
        public static List<double> LockoutBandsList_UpperFreqMHz = new List<double>();
    }
}

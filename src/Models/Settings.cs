/*
 * Starting values for the scan range, threshold and display filters, which are read and changed
 * through these static fields.
 */
namespace RFCoordinator.Models
{
    /// <summary>
    /// The user's scan range, threshold and display choices.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// These are nullable, but the scan and candidate code read Value, so they must hold a
        /// value before a scan starts.
        /// </summary>
        public static double? CurrentStartFreqMHz = 470;
        public static double? CurrentStopFreqMHz = 570;
        public static double CurrentThresholdDBM = -80;

        public static double? MinThresholdDBM = -120;
        public static double? MaxThresholdDBM = -20;

        public static bool IsStrictestChecked = true;
        public static bool IsModerateChecked = true;
        public static bool IsLenientChecked = true;
        public static bool IsGenLockChecked;
    }
}

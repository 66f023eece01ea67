using System;
using System.Collections.Generic;
using ImdSharp;
using RFCoordinator.Models;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// Prepares the candidate transmitter frequencies of the current range for the IMD library.
    /// </summary>
    public class IntermodCalculator
    {
        // Candidates lie every 25 kHz; none lies closer than the minimum spacing to a reserved
        // frequency or to a 3rd order product of two of them. The spacing is the minimum delta
        // that ControlPanel hands to SmartImdFreeTxs.Calculate.
        private const long CandidateStep_Hz = 25000;
        public const long MinimumSpacing_Hz = 299000;

        /// <summary>
        /// The module's shared state is the last full trace, which the scan keeps in Models.Chart,
        /// so there is nothing to load: each calculator reads it from there.
        /// </summary>
        public static void OnLoadModule()
        {
        }

        /// <summary>
        /// The amplitudes of the last full trace; empty until a full trace has been swept.
        /// </summary>
        public List<double> IMA_AmplitudesDBM => Chart.TraceAmplitudesDBM;

        public ulong[] aulCandidatesHz = new ulong[0];

        /// <summary>
        /// Fills aulCandidatesHz from CurrentStartFreqMHz to CurrentStopFreqMHz, only inside the
        /// channel bands when there are any, never in a lockout band, and, with Smart_WithImport,
        /// never where the last trace is above the threshold. The three flags choose which IMD
        /// products of the reserved frequencies are kept clear; the program asks for the 3rd order
        /// two-transmitter ones only, and this calculator applies no other.
        /// </summary>
        public ErrorCode PrepCandidates(bool bReserved_3rdOrder2Tx, bool bReserved_3rdOrder3Tx, bool bReserved_5thOrder,
                                        ServiceMode mode, ref string errorMessage)
        {
            try
            {
                aulCandidatesHz = new ulong[0];

                long startHz = ToHz(Settings.CurrentStartFreqMHz.Value);
                long stopHz  = ToHz(Settings.CurrentStopFreqMHz.Value);
                if (startHz >= stopHz)
                {
                    errorMessage = "The start frequency is not below the stop frequency.";
                    return ErrorCode.Unknown;
                }

                var channelBands = Bands(Intermod.ChannelBandsList_LowerFreqMHz, Intermod.ChannelBandsList_UpperFreqMHz);
                var lockoutBands = Bands(Intermod.LockoutBandsList_LowerFreqMHz, Intermod.LockoutBandsList_UpperFreqMHz);
                var reservedHz   = new List<long>();
                foreach (double freqMHz in Intermod.ReservedFrequenciesList_FrequenciesMHz)
                {
                    reservedHz.Add(ToHz(freqMHz));
                }

                foreach (var channel in channelBands)
                {
                    if (lockoutBands.Exists(lockout => lockout.Lower <= channel.Lower && channel.Upper <= lockout.Upper))
                    {
                        errorMessage = "A channel band lies wholly inside a lockout band.";
                        return ErrorCode.Conflict_Between_Channel_Bands_and_LockoutBands;
                    }
                }

                foreach (long freqHz in reservedHz)
                {
                    if (InAnyBand(lockoutBands, freqHz))
                    {
                        errorMessage = "A reserved frequency lies in a lockout band.";
                        return ErrorCode.Conflict_Between_Reserved_Frequencies_and_Lockout_Bands;
                    }
                    if (channelBands.Count > 0 && !InAnyBand(channelBands, freqHz))
                    {
                        errorMessage = "A reserved frequency lies outside every channel band.";
                        return ErrorCode.Conflict_Between_Reserved_Frequencies_and_Channel_Bands;
                    }
                }

                var keepClearHz = new List<long>(reservedHz);
                if (bReserved_3rdOrder2Tx)
                {
                    foreach (long f1 in reservedHz)
                    {
                        foreach (long f2 in reservedHz)
                        {
                            if (f1 != f2)
                                keepClearHz.Add(2 * f1 - f2);
                        }
                    }
                }

                var candidatesHz = new List<ulong>();
                for (long freqHz = startHz; freqHz <= stopHz; freqHz += CandidateStep_Hz)
                {
                    if (channelBands.Count > 0 && !InAnyBand(channelBands, freqHz))
                        continue;
                    if (InAnyBand(lockoutBands, freqHz))
                        continue;
                    if (keepClearHz.Exists(f => Math.Abs(freqHz - f) < MinimumSpacing_Hz))
                        continue;
                    if (mode == ServiceMode.Smart_WithImport && IsTraceAboveThreshold(freqHz / 1e6))
                        continue;

                    candidatesHz.Add((ulong)freqHz);
                }

                if (candidatesHz.Count == 0)
                {
                    errorMessage = "No candidate frequency is left in the range.";
                    return ErrorCode.Prep_Dynamic_Frequencies;
                }

                aulCandidatesHz = candidatesHz.ToArray();
                errorMessage = "";
                return ErrorCode.NoError;
            }
            catch (Exception ex)
            {
                errorMessage = "Preparing the candidates failed: " + ex.Message;
                return ErrorCode.Internal_Error;
            }
        }

        private static long ToHz(double freqMHz)
        {
            return (long)Math.Round(freqMHz * 1e6);
        }

        private static List<(long Lower, long Upper)> Bands(List<double> lowerMHz, List<double> upperMHz)
        {
            var bands = new List<(long Lower, long Upper)>();
            for (int i = 0; i < lowerMHz.Count; i++)
            {
                bands.Add((ToHz(lowerMHz[i]), ToHz(upperMHz[i])));
            }
            return bands;
        }

        private static bool InAnyBand(List<(long Lower, long Upper)> bands, long freqHz)
        {
            return bands.Exists(band => band.Lower <= freqHz && freqHz <= band.Upper);
        }

        /// <summary>
        /// The last trace as the chart draws it, straight between its points, is above the
        /// threshold at the frequency. Outside the trace nothing is known, so nothing is above.
        /// </summary>
        private bool IsTraceAboveThreshold(double freqMHz)
        {
            List<double> freqsMHz = Chart.TraceFrequenciesMHz;

            int index = freqsMHz.BinarySearch(freqMHz);
            if (index >= 0)
                return IMA_AmplitudesDBM[index] > Settings.CurrentThresholdDBM;

            int right = ~index;
            if (right == 0 || right == freqsMHz.Count)
                return false;

            int left = right - 1;
            double fraction = (freqMHz - freqsMHz[left]) / (freqsMHz[right] - freqsMHz[left]);
            double amplitudeDBM = IMA_AmplitudesDBM[left] + fraction * (IMA_AmplitudesDBM[right] - IMA_AmplitudesDBM[left]);
            return amplitudeDBM > Settings.CurrentThresholdDBM;
        }
    }
}

// STAND-IN for the IMD library (ImdSharp). TODO(IMD issue): the three ranking passes.
using System.Collections.Generic;

namespace ImdSharp
{
    public enum ErrorCode
    {
        NoError,
        Unknown,
        Internal_Error,
        Prep_Dynamic_Frequencies,
        Conflict_Between_Channel_Bands_and_LockoutBands,
        Conflict_Between_Reserved_Frequencies_and_Lockout_Bands,
        Conflict_Between_Reserved_Frequencies_and_Channel_Bands
    }

    public enum ServiceMode { Smart_NoImport, Smart_WithImport }

    public class SmartImdFreeTxs
    {
        public List<ulong> RankedStrictestTxs { get; } = new List<ulong>();
        public List<ulong> RankedModerateTxs { get; } = new List<ulong>();
        public List<ulong> RankedLenientTxs { get; } = new List<ulong>();

        public static SmartImdFreeTxs Calculate(ulong[] candidatesHz, ulong minimumDelta_Hz)
        {
            return new SmartImdFreeTxs();
        }
    }
}

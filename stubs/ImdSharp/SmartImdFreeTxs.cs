// STAND-IN for the IMD library (ImdSharp): ranks the candidate transmitter frequencies into
// intermodulation-free sets of strictest, moderate and lenient stringency.
using System;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>
        /// Greedy over the candidates in order, in three passes. A candidate joins when it is at
        /// least minimumDelta_Hz from every transmitter chosen so far (in any pass) and no IMD
        /// product of those transmitters with it lands within the pass's guard of any of them.
        /// Strictest: 3rd order two- and three-transmitter and 5th order, guard minimumDelta_Hz;
        /// moderate: 3rd order two- and three-transmitter, guard minimumDelta_Hz/2; lenient: 3rd
        /// order two-transmitter, guard minimumDelta_Hz/4.
        /// </summary>
        public static SmartImdFreeTxs Calculate(ulong[] candidatesHz, ulong minimumDelta_Hz)
        {
            var result = new SmartImdFreeTxs();
            long delta = (long)minimumDelta_Hz;
            long[] sortedHz = candidatesHz.Select(f => (long)f).Distinct().OrderBy(f => f).ToArray();
            var chosen = new List<long>();

            RunPass(candidatesHz, sortedHz, chosen, result.RankedStrictestTxs, delta, delta, true, true);
            RunPass(candidatesHz, sortedHz, chosen, result.RankedModerateTxs, delta, delta / 2, true, false);
            RunPass(candidatesHz, sortedHz, chosen, result.RankedLenientTxs, delta, delta / 4, false, false);

            return result;
        }

        /// <summary>
        /// Each transmitter in the set blocks the candidates it would conflict with, so a candidate
        /// is checked in one look-up. The transmitters of the earlier passes block first, under this
        /// pass's rules; a candidate that joins adds the blocks of the products it takes part in.
        /// </summary>
        private static void RunPass(ulong[] candidatesHz, long[] sortedHz, List<long> chosen, List<ulong> ranked,
                                    long delta, long guard, bool bThirdOrder3Tx, bool bFifthOrder)
        {
            var blocked = new bool[sortedHz.Length];

            for (int i = 0; i < chosen.Count; i++)
            {
                BlockConflicts(sortedHz, blocked, chosen, i, delta, guard, bThirdOrder3Tx, bFifthOrder);
            }

            foreach (ulong freqHz in candidatesHz)
            {
                if (blocked[Array.BinarySearch(sortedHz, (long)freqHz)])
                    continue;

                chosen.Add((long)freqHz);
                ranked.Add(freqHz);
                BlockConflicts(sortedHz, blocked, chosen, chosen.Count - 1, delta, guard, bThirdOrder3Tx, bFifthOrder);
            }
        }

        /// <summary>
        /// Blocks every candidate c that would conflict with set[0..iNew], through a product that
        /// set[iNew] (n) takes part in, with a and b the transmitters before it.
        /// </summary>
        private static void BlockConflicts(long[] sortedHz, bool[] blocked, List<long> set, int iNew,
                                           long delta, long guard, bool bThirdOrder3Tx, bool bFifthOrder)
        {
            long n = set[iNew];

            Block(sortedHz, blocked, 1, n, delta);

            for (int i = 0; i < iNew; i++)
            {
                long a = set[i];

                // 3rd order two-transmitter: 2f1-f2 landing on c (2n-a, 2a-n); 2c-a landing on n
                // and 2c-n landing on a; 2a-c landing on n and 2n-c landing on a.
                Block(sortedHz, blocked, 1, 2 * n - a, guard);
                Block(sortedHz, blocked, 1, 2 * a - n, guard);
                Block(sortedHz, blocked, 2, a + n, guard);

                if (bFifthOrder)
                {
                    // 5th order: 3f1-2f2 landing on c; 3c-2f landing on the other; 3f-2c landing on the other.
                    Block(sortedHz, blocked, 1, 3 * n - 2 * a, guard);
                    Block(sortedHz, blocked, 1, 3 * a - 2 * n, guard);
                    Block(sortedHz, blocked, 3, 2 * a + n, guard);
                    Block(sortedHz, blocked, 3, 2 * n + a, guard);
                    Block(sortedHz, blocked, 2, 3 * a - n, guard);
                    Block(sortedHz, blocked, 2, 3 * n - a, guard);
                }

                if (!bThirdOrder3Tx)
                    continue;

                // 3rd order three-transmitter: every f1+f2-f3 of c and two transmitters, or of three
                // transmitters, landing on the remaining one is a block at u+v-w.
                for (int j = 0; j < iNew; j++)
                {
                    if (j == i)
                        continue;
                    long b = set[j];
                    Block(sortedHz, blocked, 1, n + a - b, guard);
                    if (j > i)
                    {
                        Block(sortedHz, blocked, 1, a + b - n, guard);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the candidates c with |k*c - x| under the guard.
        /// </summary>
        private static void Block(long[] sortedHz, bool[] blocked, long k, long x, long guard)
        {
            int lo = 0;
            int hi = sortedHz.Length;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (k * sortedHz[mid] > x - guard)
                    hi = mid;
                else
                    lo = mid + 1;
            }

            for (int i = lo; i < sortedHz.Length && k * sortedHz[i] < x + guard; i++)
            {
                blocked[i] = true;
            }
        }
    }
}

using System.Collections.Generic;
using ImdSharp;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// TODO(IMD issue): candidates for the frequency set.
    /// </summary>
    public class IntermodCalculator
    {
        public static void OnLoadModule()
        {
        }

        public List<double> IMA_AmplitudesDBM { get; } = new List<double>();

        public ulong[] aulCandidatesHz = new ulong[0];

        public ErrorCode PrepCandidates(bool b1, bool b2, bool b3, ServiceMode mode, ref string errorMessage)
        {
            return ErrorCode.NoError;
        }
    }
}

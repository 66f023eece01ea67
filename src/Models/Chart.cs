using System.Collections.Generic;

namespace RFCoordinator.Models
{
    /// <summary>
    /// The last full spectrum trace and the running average of the full traces.
    /// </summary>
    public static class Chart
    {
        public static List<double> TraceFrequenciesMHz = new List<double>();
        public static List<double> TraceAmplitudesDBM = new List<double>();
        public static List<double> AveragedFrequenciesMHz = new List<double>();
        public static List<double> AveragedTraceAmplitudesDBM = new List<double>();
    }

    /// <summary>
    /// The sub-scans accumulated while a full trace is being swept, and the Y scale of the chart.
    /// </summary>
    public static class Subscan
    {
        public static List<double> AccumulatorX = new List<double>();
        public static List<double> AccumulatorY = new List<double>();
        public static int Count_Accumulator;

        public static bool ApplyAutoscaling;
        public static double Defaultscale_MinY = -120;
        public static double Defaultscale_MaxY = 0;
        public static double Autoscale_MinY = -120;
        public static double Autoscale_MaxY = 0;
    }
}

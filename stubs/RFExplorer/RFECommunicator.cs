// STAND-IN for the RF Explorer analyzer and its communication library: one WSUB1G+ module,
// 0.05-960 MHz. A sweep is a noise floor near -105 dBm with a few dB of random jitter, plus each
// signal of RFE_STANDIN_SIGNALS ("470.250:-55,512.000:-40", MHz:dBm) as a peak falling off with
// distance. RFE_STANDIN_SWEEP_POINTS sets the sweep points it reports (default 112);
// RFE_STANDIN_ABSENT=1 means no analyzer is found. The environment is read when it is created.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RFExplorer
{
    public class RFECommunicator
    {
        private const double NoiseFloorDBM = -105;
        private const double JitterDB = 4;
        private const double FalloffDBPerMHz = 60;

        private readonly bool _isAbsent;
        private readonly List<(double FreqMHz, double AmplitudeDBM)> _signals = new List<(double, double)>();

        public string SerialNumber { get; private set; }
        public string RadioModule { get; private set; }
        public double MinFrequencyMHz { get; private set; }
        public double MaxFrequencyMHz { get; private set; }
        public int SweepPoints { get; private set; }

        public ulong StartHz { get; private set; }
        public ulong StopHz { get; private set; }
        public bool LcdOn { get; private set; } = true;

        public RFECommunicator()
        {
            _isAbsent = Environment.GetEnvironmentVariable("RFE_STANDIN_ABSENT") == "1";

            string points = Environment.GetEnvironmentVariable("RFE_STANDIN_SWEEP_POINTS");
            SweepPoints = string.IsNullOrEmpty(points) ? 112 : int.Parse(points, CultureInfo.InvariantCulture);

            string signals = Environment.GetEnvironmentVariable("RFE_STANDIN_SIGNALS");
            if (!string.IsNullOrEmpty(signals))
            {
                foreach (string signal in signals.Split(','))
                {
                    string[] parts = signal.Split(':');
                    _signals.Add((double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// False when no analyzer answers; otherwise it reports itself and sweeps its whole range.
        /// </summary>
        public bool Connect()
        {
            if (_isAbsent)
                return false;

            SerialNumber = "RFE0STANDIN00001";
            RadioModule = "WSUB1G+";
            MinFrequencyMHz = 0.05;
            MaxFrequencyMHz = 960;
            SetStartStop((ulong)(MinFrequencyMHz * 1000000), (ulong)(MaxFrequencyMHz * 1000000));
            return true;
        }

        public void SetStartStop(ulong startHz, ulong stopHz)
        {
            StartHz = startHz;
            StopHz = stopHz;
        }

        public void SetLcd(bool on)
        {
            LcdOn = on;
        }

        /// <summary>
        /// SweepPoints amplitudes (dBm), evenly spaced from StartHz to StopHz; each signal adds its
        /// power to the noise.
        /// </summary>
        public double[] Sweep()
        {
            double[] amplitudesDBM = new double[SweepPoints];
            double stepMHz = (StopHz - StartHz) / 1e6 / (SweepPoints - 1);

            for (int i = 0; i < SweepPoints; i++)
            {
                double freqMHz = StartHz / 1e6 + i * stepMHz;
                double noiseDBM = NoiseFloorDBM + (Random.Shared.NextDouble() - 0.5) * JitterDB;
                double powerMW = Math.Pow(10, noiseDBM / 10);

                foreach (var signal in _signals)
                {
                    double peakDBM = signal.AmplitudeDBM - FalloffDBPerMHz * Math.Abs(freqMHz - signal.FreqMHz);
                    powerMW += Math.Pow(10, peakDBM / 10);
                }
                amplitudesDBM[i] = 10 * Math.Log10(powerMW);
            }
            return amplitudesDBM;
        }
    }
}

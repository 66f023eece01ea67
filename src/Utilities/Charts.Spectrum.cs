/*
 * Draws the main spectrum chart. PrepSpectrumChart turns off animations, sets a transparent
 * background and installs new frequency and amplitude axes. Each drawing method then replaces
 * lvChart.Series with a new array built from shared model state. Line data come from the
 * accumulator arrays in Models.Subscan and the trace and averaged arrays in Models.Chart. The
 * threshold line comes from CreateThresholdLineSeries and the monitored-frequency dots from
 * CreateFrequencySetCollectionSeriesPoints. The axis factories take X limits from the start and
 * stop frequencies and Y limits from either the default or the autoscale range, with or without
 * crosshairs. A series' position in each array sets its drawing order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

using SkiaSharp;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.Avalonia;

namespace RFCoordinator.Utilities
{
    public partial class Charts
    {
        /// <summary> 
        /// SUPPORTS: CartesianChart lvChart
        /// Draws the accumulating subscans, the last trace and the averaged trace as selected,
        /// together with the threshold line and the monitored frequencies.
        /// </summary>
        public static async Task UpdateSpectrumTraceChart(
            CartesianChart lvChart, bool bShowAccumulatingSubscans, bool bShowLastTrace, bool bShowAverageTrace)
        {
            // Any failure is logged and the method returns without assigning lvChart.Series, so
            // the previous series stay on screen. The axes may already have been replaced by
            // PrepSpectrumChart by then.
            try
            {
                // The axes are rebuilt first so their limits match the current settings and
                // autoscale state before the series arrive.
                PrepSpectrumChart(lvChart);

                /// ATTENTION: 
                ///   If you do not "new()" new instances of (LineSeries)objects, then the 
                ///   lvChart.Series object will only be able to display the last Series.
                LineSeries<ObservablePoint> lineSeries_Subscans = new LineSeries<ObservablePoint>();
                // The last-trace and averaged series are created below whether or not they are
                // shown. They enter lvChart.Series only when their flag is set.
                LineSeries<ObservablePoint> lineSeries_LastTrace;
                LineSeries<ObservablePoint> lineSeries_Averaged;

                if (bShowAccumulatingSubscans)
                {
                    // Count_Accumulator sets how many AccumulatorX and AccumulatorY entries are
                    // paired into points, index by index.
                    int length = Models.Subscan.Count_Accumulator;

                    ObservablePoint[] pointsAccumulating = new ObservablePoint[length];

                    // NOTE: DO NOT sort Points Manually. The below loop creates the data pairs in the
                    // same order we are putting them in (array and list are already sorted).
                    for (int di = 0; di < length; di++)
                    {
                        pointsAccumulating[di] = new ObservablePoint(Models.Subscan.AccumulatorX[di], Models.Subscan.AccumulatorY[di]);
                    }

                    // Line Series 1
                    lineSeries_Subscans.Values = pointsAccumulating;
                    lineSeries_Subscans.Fill = null;
                    lineSeries_Subscans.GeometryFill = null;
                    lineSeries_Subscans.GeometryStroke = null;
                    lineSeries_Subscans.Stroke = new SolidColorPaint(new SkiaSharp.SKColor(160, 160, 160, 80)) { StrokeThickness = 1 };  // gray-ish, slightly transparent
                }

                // Line2
                lineSeries_LastTrace = new LineSeries<ObservablePoint>();
                if (bShowLastTrace)
                {
                    // Frequencies and amplitudes are paired by index, so TraceAmplitudesDBM needs
                    // at least as many entries as TraceFrequenciesMHz.
                    int length = Models.Chart.TraceFrequenciesMHz.Count;

                    ObservablePoint[] pointsLast = new ObservablePoint[length];

                    // NOTE: DO NOT sort Points Manually. The below loop creates the data pairs in the
                    // same order we are putting them in (array and list are already sorted).
                    for (int di = 0; di < length; di++)
                    {
                        pointsLast[di] = new ObservablePoint(Models.Chart.TraceFrequenciesMHz[di], Models.Chart.TraceAmplitudesDBM[di]);
                    }

                    // Line Series 2
                    lineSeries_LastTrace.Values = pointsLast;
                    lineSeries_LastTrace.Fill = null;
                    lineSeries_LastTrace.GeometryFill = null;
                    lineSeries_LastTrace.GeometryStroke = null;
                    lineSeries_LastTrace.Stroke = new SolidColorPaint(SKColors.Green) { StrokeThickness = 1 };


                    // An empty Y label gives this series no value text in the tooltip.
                    lineSeries_LastTrace.YToolTipLabelFormatter = (chartPoint) =>
                    {
                        return $"";
                    };

                }

                // Line Series 3
                lineSeries_Averaged = new LineSeries<ObservablePoint>();
                if (bShowAverageTrace)
                {
                    // The point count follows TraceFrequenciesMHz while X and Y come from the two
                    // averaged lists, so each averaged list needs at least that many entries.
                    int length = Models.Chart.TraceFrequenciesMHz.Count;

                    ObservablePoint[] pointsAveraged = new ObservablePoint[length];

                    // NOTE: DO NOT sort Points Manually. The below loop creates the data pairs in the
                    // same order we are putting them in (array and list are already sorted).
                    for (int di = 0; di < length; di++)
                    {
                        pointsAveraged[di] = new ObservablePoint(Models.Chart.AveragedFrequenciesMHz[di], Models.Chart.AveragedTraceAmplitudesDBM[di]);
                    }

                    // Line Series 3
                    lineSeries_Averaged.Values = pointsAveraged;
                    lineSeries_Averaged.Fill = null;
                    lineSeries_Averaged.GeometryFill = null;
                    lineSeries_Averaged.GeometryStroke = null;
                    lineSeries_Averaged.Stroke = new SolidColorPaint(new SkiaSharp.SKColor(0, 224, 0, 80)) { StrokeThickness = 1 };  // Light Green,  slightly transparent

                    // The label shows X to two decimals, then Y as it is. A point at 470.1234 MHz
                    // and -85.5 dBm reads "470.12, -85.5".
                    lineSeries_Averaged.YToolTipLabelFormatter = (chartPoint) =>
                    {
                        return $"{chartPoint.Coordinate.SecondaryValue.ToString("F2")}, {chartPoint.Coordinate.PrimaryValue}";
                    };

                }

                // Line Series 4
                LineSeries<ObservablePoint> lineSeries_Threshold = new LineSeries<ObservablePoint>();
                // The int casts truncate the start and stop frequencies, so 470.6 gives a line
                // starting at 470.
                CreateThresholdLineSeries(ref lineSeries_Threshold, (int)Models.Settings.CurrentStartFreqMHz.Value, (int)Models.Settings.CurrentStopFreqMHz.Value);


                // Line Series 5
                LineSeries<ObservablePoint> lineSeries_SweepMarker = new LineSeries<ObservablePoint>();

                // The sweep marker is one segment. It runs from the bottom of the Y range at the
                // second-to-last accumulated X to the top at the last accumulated X, marking the
                // newest accumulated step. This inner handler logs a failure and returns before
                // any series is assigned.
                try
                {
                    int length = Models.Subscan.Count_Accumulator;
                    if (bShowAccumulatingSubscans)
                    {
                        // Avoids an index out of bounds exception (using [length - 2])
                        if (length >= 2)
                        {
                            // This point is reached only with two or more accumulated points. With
                            // fewer, the marker series stays empty but is still listed in
                            // lvChart.Series. The Y range uses the same default-or-autoscale
                            // choice as the Y axis factories, so the segment spans the full
                            // visible height.
                            double minAmpl = Models.Subscan.Defaultscale_MinY;
                            double maxAmpl = Models.Subscan.Defaultscale_MaxY;
                            if (Models.Subscan.ApplyAutoscaling)
                            {
                                minAmpl = Models.Subscan.Autoscale_MinY;
                                maxAmpl = Models.Subscan.Autoscale_MaxY;
                            }


                            ObservablePoint[] pointsMarker = new ObservablePoint[2];
                            pointsMarker[0] = new ObservablePoint(Models.Subscan.AccumulatorX[length - 2], minAmpl);
                            pointsMarker[1] = new ObservablePoint(Models.Subscan.AccumulatorX[length - 1], maxAmpl);

                            lineSeries_SweepMarker.Values = pointsMarker;
                            lineSeries_SweepMarker.Fill = null;
                            lineSeries_SweepMarker.GeometryFill = null;
                            lineSeries_SweepMarker.GeometryStroke = null;
                            lineSeries_SweepMarker.Stroke = new SolidColorPaint(SKColors.White) { StrokeThickness = 0.5f };

                            lineSeries_SweepMarker.YToolTipLabelFormatter = (chartPoint) =>
                            {
                                // The label shows X to two decimals and Y rounded to a whole
                                // number, for example "470.12, -90".
                                return $"{chartPoint.Coordinate.SecondaryValue.ToString("F2")}, {chartPoint.Coordinate.PrimaryValue.ToString("F0")}";
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                    return;
                }

                // Line Series 6
                var dotSeries_Strictest = new ScatterSeries<WeightedPoint>();
                var dotSeries_Moderate = new ScatterSeries<WeightedPoint>();
                var dotSeries_Lenient = new ScatterSeries<WeightedPoint>();

                // The dots are rebuilt on every update so changes to the threshold or the check
                // boxes appear at once.
                CreateFrequencySetCollectionSeriesPoints(ref dotSeries_Strictest, ref dotSeries_Moderate, ref dotSeries_Lenient);

                // There is one branch for each combination of the three flags. In every branch the
                // threshold line follows the traces and the three dot series come last. The sweep
                // marker appears only with the subscans, directly after them.
                if (bShowAccumulatingSubscans && bShowLastTrace && bShowAverageTrace) // 3 things Showing In Chart
                {
                    lvChart.Series = new ISeries[] { lineSeries_Subscans, lineSeries_SweepMarker, lineSeries_LastTrace, lineSeries_Averaged, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else if (bShowAccumulatingSubscans && bShowLastTrace) // 2 things Showing In Chart: Ready for Chart.series.add(s);
                {
                    lvChart.Series = new ISeries[] { lineSeries_Subscans, lineSeries_SweepMarker, lineSeries_LastTrace, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else if (bShowAccumulatingSubscans && bShowAverageTrace) // 2 things Showing In Chart: Ready for Chart.series.add(s);
                {
                    lvChart.Series = new ISeries[] { lineSeries_Subscans, lineSeries_SweepMarker, lineSeries_Averaged, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else if (bShowLastTrace && bShowAverageTrace) // 2 things Showing In Chart: Ready for Chart.series.add(s);
                {
                    lvChart.Series = new ISeries[] { lineSeries_LastTrace, lineSeries_Averaged, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else if (bShowAccumulatingSubscans) // 1 thing Showing In Chart: Ready for Chart.series.add(s);
                {
                    lvChart.Series = new ISeries[] { lineSeries_Subscans, lineSeries_SweepMarker, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else if (bShowLastTrace) // 1 thing Showing In Chart: Ready for Chart.series.add(s);
                {
                    lvChart.Series = new ISeries[] { lineSeries_LastTrace, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else if (bShowAverageTrace) // 1 thing Showing In Chart: Ready for Chart.series.add(s);
                {
                    lvChart.Series = new ISeries[] { lineSeries_Averaged, lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
                else // 0 things Showing In Chart: Ready for Chart.series.add(s);
                {
                    // With no trace selected, only the threshold line and the dots remain.
                    lvChart.Series = new ISeries[] { lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return;
            }
        }


        /// <summary>
        /// Shows the axes and the threshold line, plus the monitored dots unless bShowMonitoredDots
        /// is false; no trace data is drawn. Returns false after logging a failure.
        /// </summary>
        public static bool ShowEmptyChart(CartesianChart lvChart, bool bShowMonitoredDots = true )
        {
            // SUPPORTS: CartesianChart lvChart
            try
            {
                PrepSpectrumChart(lvChart);

                LineSeries<ObservablePoint> lineSeries_Threshold = new LineSeries<ObservablePoint>();
                CreateThresholdLineSeries(ref lineSeries_Threshold, (int)Models.Settings.CurrentStartFreqMHz.Value, (int)Models.Settings.CurrentStopFreqMHz.Value);

                // So we can show Monitored Frequencies as dots;
                var dotSeries_Strictest = new ScatterSeries<WeightedPoint>();
                var dotSeries_Moderate = new ScatterSeries<WeightedPoint>();
                var dotSeries_Lenient = new ScatterSeries<WeightedPoint>();

                // Do this here because the MonitoredFreq amplitudes can change...
                CreateFrequencySetCollectionSeriesPoints(ref dotSeries_Strictest, ref dotSeries_Moderate, ref dotSeries_Lenient);

                // The dots are built either way but are placed in the chart only when
                // bShowMonitoredDots is true.
                if(!bShowMonitoredDots)
                {
                    lvChart.Series = new ISeries[] { lineSeries_Threshold };
                }
                else
                {
                    lvChart.Series = new ISeries[] { lineSeries_Threshold, dotSeries_Strictest, dotSeries_Moderate, dotSeries_Lenient };
                }  
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }

            return true;
        }


        // SUPPORTS: CartesianChart lvChart

        public static bool ShowSpectrumTrace(CartesianChart lvChart)
        {
            // Draws only the latest trace, in white, with the threshold and the dots. Unlike
            // UpdateSpectrumTraceChart it ignores the subscan and averaged data and the display
            // flags.
            try
            {
                PrepSpectrumChart(lvChart);

                // Uses the same index pairing as the last-trace series in
                // UpdateSpectrumTraceChart, so TraceAmplitudesDBM needs at least as many entries
                // as the frequencies.
                int length = Models.Chart.TraceFrequenciesMHz.Count;
                ObservablePoint[] pointsLast = new ObservablePoint[length];

                // NOTE: DO NOT sort Points Manually. The below loop creates the data pairs in the
                // same order we are putting them in (array and List are already sorted).
                for (int di = 0; di < length; di++)
                {
                    pointsLast[di] = new ObservablePoint(Models.Chart.TraceFrequenciesMHz[di], Models.Chart.TraceAmplitudesDBM[di]);
                }

                LineSeries<ObservablePoint> lineSeries_Last = new LineSeries<ObservablePoint>();
                lineSeries_Last.Values = pointsLast;
                lineSeries_Last.Fill = null;
                lineSeries_Last.GeometryFill = null;
                lineSeries_Last.GeometryStroke = null;
                lineSeries_Last.Stroke = new SolidColorPaint(SKColors.White) { StrokeThickness = 1 };

                LineSeries<ObservablePoint> lineSeries_Threshold = new LineSeries<ObservablePoint>();
                CreateThresholdLineSeries(ref lineSeries_Threshold, (int)Models.Settings.CurrentStartFreqMHz.Value, (int)Models.Settings.CurrentStopFreqMHz.Value);
                

                ///
                /// Bulleted Point Chart                
                ///
                var dotSeries_Strictest = new ScatterSeries<WeightedPoint>();
                var dotSeries_Moderate = new ScatterSeries<WeightedPoint>();
                var dotSeries_Lenient = new ScatterSeries<WeightedPoint>();

                // These dots sit at the threshold height, like the dots in the other spectrum
                // methods.
                CreateFrequencySetCollectionSeriesPoints(ref dotSeries_Strictest, ref dotSeries_Moderate, ref dotSeries_Lenient);

                // In this order the threshold line is drawn over the Strictest and Moderate dots
                // but under the Lenient dots.
                lvChart.Series = new ISeries[] { lineSeries_Last, dotSeries_Strictest, dotSeries_Moderate, lineSeries_Threshold, dotSeries_Lenient };
            }
            catch(Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Sets both the width of the timecourse X window and the dot count at which
        /// UpdateTimecourse starts dropping the oldest dot.
        /// </summary>
        private static int s_iMAX_TIMECOURSE_DOTS = 100;

        /// <summary>
        /// Formats a value with three decimals, so 470.1 becomes "470.100".
        /// </summary>
        private static Func<double, string> formatFuncX = (x) => string.Format("{0:0.000}", x);

        /// <summary>
        /// Resets the chart's look and replaces both axis lists; every spectrum drawing method
        /// calls it first. It returns true on every path.
        /// </summary>
        public static bool PrepSpectrumChart(CartesianChart lvChart)
        {
            // A null easing function turns off the chart's animations, so each redraw appears at
            // once.
            lvChart.EasingFunction = null;
            // Avalonia's Color takes alpha first, so alpha 0 makes this background fully
            // transparent.
            lvChart.Background = new Avalonia.Media.SolidColorBrush (new Avalonia.Media.Color(0, 11, 11, 11));

            Axis xAxis = null;
            Axis yAxis = null;

            // We need to setup Axis as preparation of CartesianChart(lvChart) and Chart.Series Update()
            if (!Models.AppData.EnableCrosshairs)
            {
                // The crosshair flag is read on every call, so toggling it takes effect on the
                // next redraw.
                xAxis = NewXAxis_WithoutCrosshairs();
                yAxis = NewYAxis_WithoutCrosshairs();
            }
            else    // Crosshairs Enabled
            {
                xAxis = NewXAxis_WithCrosshairs();
                yAxis = NewYAxis_WithCrosshairs();
            } // end else

            
            // These name paints replace the s_gray1 name paint set by the factories, giving both
            // axis titles s_gray in Roboto. SKFontStyle(400, 5, 0) is normal weight, normal width
            // and upright.
            xAxis.NameTextSize = 14;
            xAxis.NamePaint = new SolidColorPaint(s_gray)
            {
                Color = s_gray,
                FontFamily = "Roboto",
                SKFontStyle = new SkiaSharp.SKFontStyle (400, 5, 0)
            };


            yAxis.NameTextSize = 14;
            yAxis.NamePaint = new SolidColorPaint(s_gray)
            {
                Color = s_gray,
                FontFamily = "Roboto",
                SKFontStyle = new SkiaSharp.SKFontStyle( 400, 5, 0)
            };


            // Each call gives the chart new Axis objects, so limits that changed since the last
            // call take effect.
            lvChart.XAxes = new List<Axis> { xAxis };
            lvChart.YAxes = new List<Axis> { yAxis };
            
            return true;
        }

        /// <summary>
        /// X-Axis
        /// </summary>
        /// <returns></returns>
        public static Axis NewXAxis_WithCrosshairs()
        {
            // Builds the frequency axis from CurrentStartFreqMHz to CurrentStopFreqMHz. It has
            // gray labels, 0.25-wide separators, a 2-wide zero line, ticks 1.5 wide and subticks 1
            // wide. It adds a crosshair line and semi-bold black crosshair labels on the
            // s_crosshair background.
            const float fMinStrokeThickness = 0.25f; // Large Splits

            const float fMinTickThickness = 1.5f; // Large Splits
            const float fMaxTickThickness = 1;     // small splits

            Axis xAxis_newed = new Axis
            {
                MinLimit = Models.Settings.CurrentStartFreqMHz,
                MaxLimit = Models.Settings.CurrentStopFreqMHz,
                Name = "Frequency (MHz)",
                NamePaint = new SolidColorPaint(s_gray1),

                TextSize = 12,
                Padding = new Padding(5, 15, 5, 5),
                LabelsPaint = new SolidColorPaint(s_gray),

                SeparatorsPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinStrokeThickness
                },
                ZeroPaint = new SolidColorPaint
                {
                    Color = s_gray1,
                    StrokeThickness = 2
                },
                TicksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinTickThickness
                },
                SubticksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMaxTickThickness
                },
                CrosshairPaint = new SolidColorPaint
                {
                    Color = s_crosshair,
                    StrokeThickness = 1
                },
                CrosshairLabelsPaint = new SolidColorPaint
                {
                    Color = SkiaSharp.SKColors.Black,
                    SKFontStyle = new SkiaSharp.SKFontStyle(600, 5, 0)
                },
                CrosshairLabelsBackground = LiveChartsSkiaSharp.AsLvcColor(s_crosshair),
                CrosshairPadding = new Padding(10, 20, 10, 10)
            }; // end X-Axis obj

            return xAxis_newed;
        }

        /// <summary>
        /// Gives the same axis as NewXAxis_WithCrosshairs without any crosshair paints, so no
        /// crosshair is drawn along X.
        /// </summary>
        public static Axis NewXAxis_WithoutCrosshairs()
        {
            const float fMinStrokeThickness = 0.25f; // Large Splits

            const float fMinTickThickness = 1.5f; // Large Splits
            const float fMaxTickThickness = 1;     // small splits

            Axis xAxis_newed = new Axis
            {
                MinLimit = Models.Settings.CurrentStartFreqMHz,
                MaxLimit = Models.Settings.CurrentStopFreqMHz,
                Name = "Frequency (MHz)",
                NamePaint = new SolidColorPaint(s_gray1),

                TextSize = 12,
                Padding = new Padding(5, 15, 5, 5),
                LabelsPaint = new SolidColorPaint(s_gray),

                SeparatorsPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinStrokeThickness
                },
                ZeroPaint = new SolidColorPaint
                {
                    Color = s_gray1,
                    StrokeThickness = 2
                },
                TicksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinTickThickness
                },
                SubticksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMaxTickThickness
                }
            }; // end X-Axis obj
            return xAxis_newed;
        }  // end NewXAxis_WithoutCrosshairs

        /// <summary>
        /// Y-Axis
        /// </summary>
        /// <returns></returns>
        public static Axis NewYAxis_WithCrosshairs()
        {
            // The Y limits come from the default scale unless ApplyAutoscaling is set. The sweep
            // marker in UpdateSpectrumTraceChart makes the same choice.
            double dMinY = Models.Subscan.Defaultscale_MinY;
            double dMaxY = Models.Subscan.Defaultscale_MaxY;

            if (Models.Subscan.ApplyAutoscaling)
            {
                dMinY = Models.Subscan.Autoscale_MinY;
                dMaxY = Models.Subscan.Autoscale_MaxY;
            }

            const float fMinStrokeThickness = 0.25f; // Large Splits

            const float fMinTickThickness = 1.5f; // Large Splits
            const float fMaxTickThickness = 1;     // small splits



            // Uses the same paints as the X axis; the name, limits and paddings differ.
            Axis yAxis_newed = new Axis
            {
                MinLimit = dMinY,
                MaxLimit = dMaxY,
                Name = "Amplitude (dBm)",
                NamePaint = new SolidColorPaint(s_gray1),

                TextSize = 12,
                Padding = new Padding(5, 0, 15, 0),
                LabelsPaint = new SolidColorPaint(s_gray),

                SeparatorsPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinStrokeThickness
                },
                ZeroPaint = new SolidColorPaint
                {
                    Color = s_gray1,
                    StrokeThickness = 2
                },
                TicksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinTickThickness
                },
                SubticksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMaxTickThickness
                },
                CrosshairPaint = new SolidColorPaint
                {
                    Color = s_crosshair,
                    StrokeThickness = 1
                },
                CrosshairLabelsPaint = new SolidColorPaint
                {
                    Color = SkiaSharp.SKColors.Black,
                    SKFontStyle = new SkiaSharp.SKFontStyle( 600, 5, 0)
                },
                CrosshairLabelsBackground = LiveChartsSkiaSharp.AsLvcColor(s_crosshair),
                CrosshairPadding = new Padding(10, 10, 30, 10)
            }; // end Y-Axis obj  

            return yAxis_newed;
        }

        /// <summary>
        /// The crosshair-free version of NewYAxis_WithCrosshairs, with the same choice of limits.
        /// </summary>
        public static Axis NewYAxis_WithoutCrosshairs()
        {
            double dMinY = Models.Subscan.Defaultscale_MinY;
            double dMaxY = Models.Subscan.Defaultscale_MaxY;

            if (Models.Subscan.ApplyAutoscaling)
            {
                dMinY = Models.Subscan.Autoscale_MinY;
                dMaxY = Models.Subscan.Autoscale_MaxY;
            }

            const float fMinStrokeThickness = 0.25f; // Large Splits

            const float fMinTickThickness = 1.5f; // Large Splits
            const float fMaxTickThickness = 1;     // small splits



            Axis yAxis_newed = new Axis
            {
                MinLimit = dMinY,
                MaxLimit = dMaxY,
                Name = "Amplitude (dBm)",
                NamePaint = new SolidColorPaint(s_gray1),

                TextSize = 12,
                Padding = new Padding(5, 0, 15, 0),
                LabelsPaint = new SolidColorPaint(s_gray),

                SeparatorsPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinStrokeThickness
                },
                ZeroPaint = new SolidColorPaint
                {
                    Color = s_gray1,
                    StrokeThickness = 2
                },
                TicksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMinTickThickness
                },
                SubticksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = fMaxTickThickness
                }
            }; // end Y-Axis obj 

            return yAxis_newed;
        }

        /// <summary>
        /// X-Axis, and Y-Axis
        /// </summary>
        private static readonly SKColor s_gray = new SKColor(195, 195, 195);
        /// <summary>
        /// s_gray paints labels, separators and ticks; s_gray1 paints axis names and the zero line.
        /// </summary>
        private static readonly SKColor s_gray1 = new SKColor(160, 160, 160);
        private static readonly SKColor s_gray2 = new SKColor(90, 90, 90);
        private static readonly SKColor s_dark3 = new SKColor(60, 60, 60);
        /// <summary>
        /// Colours the crosshair lines and the background behind the crosshair labels.
        /// </summary>
        private static readonly SKColor s_crosshair = new SKColor(255, 171, 145);

    } // end class Charts
} // end namespace RFCoordinator.Utilities

/*
 * Draws the small per-frequency charts of the monitoring view and builds the series that mark
 * monitored frequencies on the spectrum chart. ShowHorizontalMonitoredFreq paints one level bar
 * whose outline colour is judged against Models.Settings.CurrentThresholdDBM. CreateTimecourse and
 * UpdateTimecourse share one chart holding two scatter series: index 0 holds dots above the
 * threshold and index 1 dots at or below it. Together they form a strip of dots that scrolls once
 * it reaches s_iMAX_TIMECOURSE_DOTS, so CreateTimecourse must run on a chart before its first
 * UpdateTimecourse. The point, bar and threshold builders fill series objects supplied by the
 * caller, and ShowMonitoredFrequencyLabels writes the same frequencies into table labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

using SkiaSharp;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.Avalonia;
using System.Collections.ObjectModel;

namespace RFCoordinator.Utilities
{
    public partial class Charts
    {
        // SUPPORTS: CartesianChart lvChart
        public static bool ShowHorizontalMonitoredFreq(CartesianChart lvChart, double dValue, double dMinValue, double dMaxValue )
        {
            // The value is shifted so the bottom of the range sits at zero. With dMinValue -120,
            // dMaxValue 0 and dValue -60, dVal is 60.
            double dVal = dValue - dMinValue;

            // Magnitudes set the axis ends and the background length. In the example the axis runs
            // from 0 to 120.
            double dMaxMagnitude = Math.Abs(dMaxValue);
            double dMinMagnitude = Math.Abs(dMinValue);

            // Each series draws a single row, so each array below holds exactly one value.
            int iSeries = 1;

            double[] backgroundBar = new double[iSeries], valueBar = new double[iSeries];

            
            // The background row is as long as the magnitude of the minimum. In the example it is
            // 120 long and fills the whole axis.
            backgroundBar[0] = dMinMagnitude;
            valueBar[0] = dVal;

            // The dark background row is drawn first. IgnoresBarPosition puts it in the same slot
            // as the value row instead of beside it.
            var series1 = new RowSeries<double>
            {
                IsHoverable = false,                
                Values = backgroundBar,
                
                Stroke = null,
                Fill = new SolidColorPaint(new SkiaSharp.SKColor(30, 30, 30)), // Background Color

                IgnoresBarPosition = true
            };

            // The value row keeps the default fill; its stroke, chosen below, carries the level
            // colour.
            var series2 = new RowSeries<double>
            {
                IsHoverable = false,
                Values = valueBar,
            };

            // The threshold is read on every call, so a settings change shows on the next redraw.
            double dCurrentThresholdDBM = Models.Settings.CurrentThresholdDBM;

            // There are three stroke cases: below -120 the outline is transparent, up to and
            // including the threshold it is green, and above it red. With a threshold of -80, a
            // value of -85 or -80 gives green and -79 gives red.
            if (dValue < -120)
            {
                series2.Stroke = new SolidColorPaint(SKColors.Transparent) { StrokeThickness = 5 };
            }
            else if (dValue <= dCurrentThresholdDBM)
            {
                series2.Stroke = new SolidColorPaint(SKColors.Green) { StrokeThickness = 5 };
            }
            else
            {
                series2.Stroke = new SolidColorPaint(SKColors.Red) { StrokeThickness = 5 };
            }
            
            // The value row shares the background's slot, so the 60-long value row in the example
            // overlays half of the 120-long background.
            series2.IgnoresBarPosition = true;

            // MinLimit takes the magnitude of the maximum and MaxLimit that of the minimum. The
            // example gives limits 0 and 120.
            var xAxis = new Axis
            {
                MinLimit = dMaxMagnitude,
                MaxLimit = dMinMagnitude
            };
            var yAxis = new Axis
            {
            };

            // Both axes are hidden, so only the two bars are visible.
            xAxis.IsVisible = false;
            yAxis.IsVisible = false;

            lvChart.XAxes = new List<Axis> { xAxis };
            lvChart.YAxes = new List<Axis> { yAxis };

            // The tooltip is removed so the bar shows no popup.
            lvChart.Tooltip = null;
            lvChart.ZoomMode = ZoomAndPanMode.Y;

            // The background is listed first and the value row second, so the value row is drawn
            // on top.
            lvChart.Series = new RowSeries<double>[] { series1, series2 };

            // Every path returns true; this method reports no failure.
            return true;
        }

        // SUPPORTS: CartesianChart lvChart
        public static bool UpdateTimecourse(CartesianChart lvChart, double dValueAmplitude)
        {
            // Appends one dot per reading to the right end of the strip and scrolls the X window
            // once the strip is full. Any exception is logged and returns false, including a
            // failed cast when the values are not ObservableCollection<WeightedPoint>.
            try
            {
                // The chart must hold exactly the two dot series built by CreateTimecourse, with
                // the series above the threshold first and the one at or below it second. Any
                // other layout returns false and leaves the chart unchanged.
                int nCount = lvChart.Series.Count();

                if (2 != nCount)
                {
                    return false;
                }

                // Index 0 is taken as the above-threshold series and index 1 as the at-or-below
                // series, the order CreateTimecourse builds.
                ISeries dotSeries_Above = lvChart.Series.ElementAt(0);
                ISeries dotSeries_AtOrBelow = lvChart.Series.ElementAt(1);

                // The minimums are read before the new dot is added. The new dot always gets the
                // highest X, so these minimums still identify the oldest dot when trimming below.
                // The code treats a negative minimum as a series without dots.
                double minX_Above = Support.DotSeries_GetMinX(dotSeries_Above);
                double maxX_Above = Support.DotSeries_GetMaxX(dotSeries_Above);               
                double minX_AtOrBelow = Support.DotSeries_GetMinX(dotSeries_AtOrBelow);
                double maxX_AtOrBelow = Support.DotSeries_GetMaxX(dotSeries_AtOrBelow);

                // Add New
                WeightedPoint newPoint = new WeightedPoint();
                // X continues after the newest dot in either series. If the last dots are at 41
                // and 40, the new one goes to 42.
                newPoint.X = Math.Max(maxX_Above, maxX_AtOrBelow) + 1;
                // Y 0 and weight 10 match the first dot made by CreateTimecourse, so all dots sit
                // on one horizontal line.
                newPoint.Y = 0;
                newPoint.Weight = 10;

                // A reading strictly above the threshold goes to index 0; equal or below goes to
                // index 1. This is the same split CreateTimecourse uses.
                if(dValueAmplitude > Models.Settings.CurrentThresholdDBM)
                {
                    ((ObservableCollection<WeightedPoint>)dotSeries_Above.Values).Add(newPoint);
                }
                else
                {
                    ((ObservableCollection<WeightedPoint>)dotSeries_AtOrBelow.Values).Add(newPoint);
                }

                // Check Count
                int countAbove = ((ObservableCollection<WeightedPoint>)dotSeries_Above.Values).Count();
                // Both counts already include the dot just added.
                int countAtOrBelow = ((ObservableCollection<WeightedPoint>)dotSeries_AtOrBelow.Values).Count();

                // At the cap, one oldest dot is removed per call. With a cap of 100, a strip of 99
                // dots grows to 100 with the new dot and drops back to 99.
                if (countAbove + countAtOrBelow >= s_iMAX_TIMECOURSE_DOTS)
                {
                    // When both series have dots, the one whose first dot has the smaller X holds
                    // the oldest dot; a tie removes from the above series. RemoveAt(0) removes the
                    // oldest because dots are only ever appended with rising X, so each collection
                    // stays in ascending X order.
                    if (minX_Above >= 0 && minX_AtOrBelow >= 0)
                    {
                        // Then we have Moved TO Middle of Chart    
                        // Then we have Started to REMOVE Items                        
                        if (minX_Above <= minX_AtOrBelow)
                        {
                            ((ObservableCollection<WeightedPoint>)dotSeries_Above.Values).RemoveAt(0);
                        }
                        else
                        {
                            ((ObservableCollection<WeightedPoint>)dotSeries_AtOrBelow.Values).RemoveAt(0);
                        }
                    }
                    else if (minX_Above >= 0)
                    {
                        ((ObservableCollection<WeightedPoint>)dotSeries_Above.Values).RemoveAt(0);
                    }
                    else if (minX_AtOrBelow >= 0)
                    {
                        ((ObservableCollection<WeightedPoint>)dotSeries_AtOrBelow.Values).RemoveAt(0);
                    }
                }

                // The minimums are read again because the removal may have changed them.
                minX_Above = Support.DotSeries_GetMinX(dotSeries_Above);
                minX_AtOrBelow = Support.DotSeries_GetMinX(dotSeries_AtOrBelow);

                double minLimit = -1;
                double maxLimit = -1;

                // The window's left edge follows the oldest remaining dot across both series.
                if (minX_Above >= 0 && minX_AtOrBelow >= 0)
                {
                    minLimit = Math.Min(minX_Above, minX_AtOrBelow);
                }
                else if (minX_Above >= 0)
                {
                    minLimit = minX_Above;
                }
                else if (minX_AtOrBelow >= 0)
                {
                    minLimit = minX_AtOrBelow;
                }

                // The window is always s_iMAX_TIMECOURSE_DOTS wide, measured from the oldest dot.
                maxLimit = minLimit + s_iMAX_TIMECOURSE_DOTS;

                // Once the strip is full, the left edge sits half a step past the oldest dot;
                // before that it stays at -1, as in CreateTimecourse. After the first trim, the
                // oldest dot is at X 1, which gives MinLimit 1.5 and MaxLimit 101.
                if (countAbove + countAtOrBelow >= s_iMAX_TIMECOURSE_DOTS)
                {
                    minLimit = minLimit + 0.5;
                }
                else
                {
                    minLimit = -1;
                }


                Axis xAxis = new Axis
                {
                    MinLimit = minLimit,
                    MaxLimit = maxLimit
                };

                // Y is fixed from -1 to 1, so the dots at Y 0 sit in the vertical middle.
                Axis yAxis = new Axis
                {
                    MinLimit = -1,
                    MaxLimit = 1
                };

                xAxis.IsVisible = false;
                yAxis.IsVisible = false;

                // New axis objects replace the old ones so the shifted limits take effect.
                lvChart.XAxes = new List<Axis> { xAxis };
                lvChart.YAxes = new List<Axis> { yAxis };

                // The same two series objects are assigned again in their original order, because
                // the next call relies on index 0 holding the series above the threshold and
                // index 1 the one at or below it.
                lvChart.Series = new ISeries[] { dotSeries_Above, dotSeries_AtOrBelow };

            }
            catch (Exception ex)
            {
                // Logs the file, line and message before reporting failure.
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts a timecourse chart with a single dot for the given amplitude.
        /// </summary>
        /// <param name="lvChart"></param>
        /// <param name="dValueAmplitude"></param>
        /// <returns></returns>
        public static bool CreateTimecourse(CartesianChart lvChart, double dValueAmplitude)
        {
            // Each series gets its own ObservableCollection. UpdateTimecourse later casts Values
            // back to this type to append and remove dots.
            ObservableCollection<WeightedPoint> collection_Above = new ObservableCollection<WeightedPoint>();
            ObservableCollection<WeightedPoint> collection_AtOrBelow = new ObservableCollection<WeightedPoint>();



            WeightedPoint firstPoint = new WeightedPoint();
            // The first dot is at X 0. UpdateTimecourse continues from it with X 1, 2 and so on.
            firstPoint.X = 0;
            firstPoint.Y = 0;
            firstPoint.Weight = 10;

            // A reading at or below the threshold goes to collection_AtOrBelow, and a reading
            // above it goes to collection_Above. The other empty series starts with no dots.
            if (dValueAmplitude <= Models.Settings.CurrentThresholdDBM)
            {
                collection_AtOrBelow.Add(firstPoint);
            }
            else
            {
                collection_Above.Add(firstPoint);
            }

            // This series sits at index 0 of the chart and holds dots above the threshold, drawn
            // orange-red.
            ScatterSeries<WeightedPoint> dotSeries_Above = new ScatterSeries<WeightedPoint>
            {
                Values = collection_Above,

                GeometrySize = 10, // Size of the Dot
                MinGeometrySize = 10, // Size of the Dot

                Fill = new SolidColorPaint(SKColors.OrangeRed),

                IsHoverable = false,
            };


            // This series sits at index 1 and holds dots at or below the threshold, drawn green.
            ScatterSeries<WeightedPoint> dotSeries_AtOrBelow = new ScatterSeries<WeightedPoint>
            {
                Values = collection_AtOrBelow,

                GeometrySize = 10, // Size of the Dot
                MinGeometrySize = 10, // Size of the Dot

                Fill = new SolidColorPaint(SKColors.Green),

                IsHoverable = false,
            };

            // X runs from -1 to s_iMAX_TIMECOURSE_DOTS, the same window UpdateTimecourse keeps
            // until the strip fills.
            Axis xAxis = new Axis
            {
                MinLimit = -1,
                MaxLimit = s_iMAX_TIMECOURSE_DOTS
            };

            Axis yAxis = new Axis
            {
                MinLimit = -1,
                MaxLimit = 1
            };

            xAxis.IsVisible = false;
            yAxis.IsVisible = false;

            lvChart.XAxes = new List<Axis> { xAxis };
            lvChart.YAxes = new List<Axis> { yAxis };

            lvChart.Tooltip = null;
            // Zoom and pan are off, so the visible window stays where the updates place it.
            lvChart.ZoomMode = ZoomAndPanMode.None;


            // UpdateTimecourse depends on this order: index 0 is above the threshold and index 1
            // is at or below it.
            lvChart.Series = new ISeries[] { dotSeries_Above, dotSeries_AtOrBelow };

            return true;
        }

        // SUPPORTS: CartesianChart lvChart


        public static bool CreateFrequencySetCollectionSeriesPoints(
            ref ScatterSeries<WeightedPoint> dotSeries_Strictest,
            ref ScatterSeries<WeightedPoint> dotSeries_Moderate,
            ref ScatterSeries<WeightedPoint> dotSeries_Lenient)
        {
            // Fills three caller-supplied scatter series with one dot per monitored frequency,
            // grouped by stringency. An exception is logged and returns false; the spectrum
            // drawing methods go on whatever is returned.
            try
            {
                ObservableCollection<WeightedPoint> collectionStrictest = new ObservableCollection<WeightedPoint>();
                ObservableCollection<WeightedPoint> collectionModerate = new ObservableCollection<WeightedPoint>();
                ObservableCollection<WeightedPoint> collectionLenient = new ObservableCollection<WeightedPoint>();

                // Every entry of MonitoredFreqsMHz becomes exactly one dot, placed in exactly one
                // of the three collections.
                foreach (double monitoredFreq in Models.Monitored.MonitoredFreqsMHz)
                {
                    // Each dot sits at the threshold height, so on the spectrum chart the dots
                    // line up along the threshold line at their frequencies. The weight of 10 is
                    // passed as the third WeightedPoint value.
                    double dValue = Models.Settings.CurrentThresholdDBM;
                    int iCount = 10;

                    // Stringency is looked up from the frequency's string form. Anything that is
                    // not Strictest or Moderate, including the default case, goes to Lenient.
                    switch (Support.GetStringency(monitoredFreq.ToString()))
                    {
                        case Stringency.Strictest:
                            collectionStrictest.Add(new WeightedPoint(monitoredFreq, dValue, iCount));
                            break;

                        case Stringency.Moderate:
                            collectionModerate.Add(new WeightedPoint(monitoredFreq, dValue, iCount));
                            break;

                        case Stringency.Lenient:
                            collectionLenient.Add(new WeightedPoint(monitoredFreq, dValue, iCount));
                            break;

                        default:
                            collectionLenient.Add(new WeightedPoint(monitoredFreq, dValue, iCount));
                            break;
                    }
                }


                // An unchecked group gets null values, so the series can stay in the chart but
                // draws no dots.
                if (Models.Settings.IsStrictestChecked)
                {
                    dotSeries_Strictest.Values = collectionStrictest;
                }
                else
                {
                    dotSeries_Strictest.Values = null;
                }
                // Equal minimum and maximum sizes make every dot the same size whatever its
                // weight.
                dotSeries_Strictest.MinGeometrySize = 6; // Size of the Dot
                dotSeries_Strictest.GeometrySize = 6; // Size of the Dot


                // Dot colours are orange-red for Strictest, dodger blue for Moderate and light
                // green for Lenient. The labels in ShowMonitoredFrequencyLabels use orange for
                // Strictest.
                dotSeries_Strictest.Stroke = new SolidColorPaint
                {
                    Color = SKColors.OrangeRed,
                    StrokeThickness = 1
                };

                dotSeries_Strictest.Fill = new SolidColorPaint(SKColors.OrangeRed);



                if (Models.Settings.IsModerateChecked)
                {
                    dotSeries_Moderate.Values = collectionModerate;
                }
                else
                {
                    dotSeries_Moderate.Values = null;
                }
                dotSeries_Moderate.MinGeometrySize = 6; // Size of the Dot
                dotSeries_Moderate.GeometrySize = 6; // Size of the Dot


                dotSeries_Moderate.Stroke = new SolidColorPaint
                {
                    Color = SKColors.DodgerBlue,
                    StrokeThickness = 1
                };

                dotSeries_Moderate.Fill = new SolidColorPaint(SKColors.DodgerBlue);



                if (Models.Settings.IsLenientChecked)
                {
                    dotSeries_Lenient.Values = collectionLenient;
                }
                else
                {
                    dotSeries_Lenient.Values = null;
                }
                dotSeries_Lenient.MinGeometrySize = 6; // Size of the Dot
                dotSeries_Lenient.GeometrySize = 6; // Size of the Dot


                dotSeries_Lenient.Stroke = new SolidColorPaint
                {
                    Color = SKColors.LightGreen,
                    StrokeThickness = 1
                };

                dotSeries_Lenient.Fill = new SolidColorPaint(SKColors.LightGreen);

            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns the series into a straight horizontal line at the threshold from iMinLimitX to
        /// iMaxLimitX. With a threshold of -80 and limits 470 and 698, the two points are (470,
        /// -80) and (698, -80).
        /// </summary>
        public static bool CreateThresholdLineSeries(
            ref LineSeries<ObservablePoint> lineSeries_Threshold,
            int iMinLimitX, int iMaxLimitX)
        {
            try
            {
                lineSeries_Threshold.Values = new ObservablePoint[]
                {
                    new ObservablePoint(iMinLimitX, Models.Settings.CurrentThresholdDBM),
                    new ObservablePoint(iMaxLimitX, Models.Settings.CurrentThresholdDBM)
                };

                // No fill leaves the area under the line empty; the geometry settings hide the
                // markers at both end points.
                lineSeries_Threshold.Fill = null;

                lineSeries_Threshold.GeometryFill = null;
                lineSeries_Threshold.GeometryStroke = null;
                lineSeries_Threshold.GeometrySize = 0;

                lineSeries_Threshold.LineSmoothness = 0; // Make the line avoid curves

                lineSeries_Threshold.Stroke = new SolidColorPaint(SKColors.Yellow)
                {
                    StrokeThickness = 1
                };
            }
            catch (Exception ex)
            {
                // Logs the failure and returns false; the series may already hold its new values.
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }
            return true;
        }

    

        /// <summary>
        /// Bar version of the point builder: one column per monitored frequency with its height at
        /// the threshold, grouped by stringency. Here an unrecognised stringency goes to Strictest,
        /// not Lenient as in the point builder.
        /// </summary>
        public static bool CreateFrequencySetCollectionSeriesBars(
            ref ColumnSeries<ObservablePoint> barSeries_Strictest,
            ref ColumnSeries<ObservablePoint> barSeries_Moderate,
            ref ColumnSeries<ObservablePoint> barSeries_Lenient)
        {
            try
            {
                ObservableCollection<ObservablePoint> collectionStrictest = new ObservableCollection<ObservablePoint>();
                ObservableCollection<ObservablePoint> collectionModerate = new ObservableCollection<ObservablePoint>();
                ObservableCollection<ObservablePoint> collectionLenient = new ObservableCollection<ObservablePoint>();

                foreach (double monitoredFreq in Models.Monitored.MonitoredFreqsMHz)
                {
                    double dValue = Models.Settings.CurrentThresholdDBM;

                    switch (Support.GetStringency(monitoredFreq.ToString()))
                    {
                        case Stringency.Strictest:
                            collectionStrictest.Add(new ObservablePoint(monitoredFreq, dValue));
                            break;

                        case Stringency.Moderate:
                            collectionModerate.Add(new ObservablePoint(monitoredFreq, dValue));
                            break;

                        case Stringency.Lenient:
                            collectionLenient.Add(new ObservablePoint(monitoredFreq, dValue));
                            break;

                        default:
                            collectionStrictest.Add(new ObservablePoint(monitoredFreq, dValue));
                            break;
                    }
                }


                // As with the dots, an unchecked group gets null values and draws no bars.
                if (Models.Settings.IsStrictestChecked)
                {
                    barSeries_Strictest.Values = collectionStrictest;
                }
                else
                {
                    barSeries_Strictest.Values = null;
                }

                barSeries_Strictest.Stroke = new SolidColorPaint
                {
                    Color = SKColors.OrangeRed,
                    StrokeThickness = 1
                };

                barSeries_Strictest.Fill = new SolidColorPaint(SKColors.OrangeRed);

                // ScalesYAt 1 scales these bars against the chart's YAxes[1], not the first Y
                // axis.
                barSeries_Strictest.ScalesYAt = 1;

                if (Models.Settings.IsModerateChecked)
                {
                    barSeries_Moderate.Values = collectionModerate;
                }
                else
                {
                    barSeries_Moderate.Values = null;
                }

                barSeries_Moderate.Stroke = new SolidColorPaint
                {
                    Color = SKColors.DodgerBlue,
                    StrokeThickness = 1
                };

                barSeries_Moderate.Fill = new SolidColorPaint(SKColors.DodgerBlue);

                barSeries_Moderate.ScalesYAt = 1;

                if (Models.Settings.IsLenientChecked)
                {
                    barSeries_Lenient.Values = collectionLenient;
                }
                else
                {
                    barSeries_Lenient.Values = null;
                }

                barSeries_Lenient.Stroke = new SolidColorPaint
                {
                    Color = SKColors.LightGreen,
                    StrokeThickness = 1
                };

                // Lenient bars have no fill, so only their light-green outline shows.
                barSeries_Lenient.Fill = null;

                barSeries_Lenient.ScalesYAt = 1;
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }
            return true;
        }

        // SUPPORTS: CartesianChart lvChart
        public static void ShowMonitoredFrequencyLabels()
        {
            // iCont pairs the n-th table entry with the n-th row control in OurTableItems.
            int iCont = 0;

            // Table data is filtered by the three stringency check boxes, so labels appear only
            // for the checked groups.
            var suppTableData = Models.Monitored.CreateTableData(Models.Settings.IsStrictestChecked, Models.Settings.IsModerateChecked, Models.Settings.IsLenientChecked);

            foreach (Models.Monitored item in suppTableData)
            {
                string labelMFreqMHz = item.MonitoredFreqMHz;

                // Stops when the rows run out, so extra entries get no label. Rows left over after
                // the last entry keep their previous content.
                if (iCont >= Models.Monitored.OurTableItems.Count)
                {
                    return;
                }

                // Register Used Frequencies
                Label? suppLabel = Models.Monitored.OurTableItems[iCont].FindControl<Label>("LblMonitoredFreqMHz");

                // A row without a control named LblMonitoredFreqMHz is skipped. iCont still
                // advances, so later entries stay on their own rows.
                if (suppLabel != null)
                {
                    suppLabel.Content = labelMFreqMHz;

                    // Label colours are orange for Strictest, dodger blue for Moderate, and light
                    // green for Lenient or any other value.
                    switch (Support.GetStringency(labelMFreqMHz))
                    {
                        case Stringency.Strictest:
                            suppLabel.Foreground = Brushes.Orange;
                            break;

                        case Stringency.Moderate:
                            suppLabel.Foreground = Brushes.DodgerBlue;
                            break;

                        case Stringency.Lenient:
                            suppLabel.Foreground = Brushes.LightGreen;
                            break;

                        default:
                            suppLabel.Foreground = Brushes.LightGreen;
                            break;
                    }
                }

                iCont += 1;
            }
        }

    } // end class Charts
} // end namespace RFCoordinator.Utilities

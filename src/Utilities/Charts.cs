using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using System;
using SkiaSharp;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.Drawing;

namespace RFCoordinator.Utilities
{
    public partial class Charts
    {

        // HeatSeries can be useful for large data sets and to highlight 2D matrix info in 2D plots.

        public static bool ShowHeatMap(CartesianChart lvChart)
        {
            // Demo heat map of a 100 by 100 grid of random weights. The weight of each cell is
            // sampled on the three-colour map below, so the lowest weights take the first colour
            // and the highest the last.
            HeatSeries<WeightedPoint> heatSeries = new()
            {
                HeatMap = new LvcColor[]
                {
                // The weight of each point is sampled on this color map;
                // you can provide as many colors as you want to build your weight map
                LiveChartsSkiaSharp.AsLvcColor(new SKColor(255, 241, 118)),
                LiveChartsSkiaSharp.AsLvcColor(SKColors.DarkSlateGray),
                LiveChartsSkiaSharp.AsLvcColor(SKColors.Blue),
                },
                Values = GenerateRandomWeights(),
                PointPadding = new Padding(0, 0, 0, 0)
            };

            // Replaces every series on the chart, so any trace shown before is dropped. The method
            // always returns true.
            lvChart.Series = new HeatSeries<WeightedPoint>[] { heatSeries };

            // Generate fake values for this demo
            WeightedPoint[] GenerateRandomWeights()
            {
                // 100 rows times 100 columns gives exactly 10000 points, so pos never runs past
                // the end of the array.
                var values = new WeightedPoint[10000];
                var random = new Random();

                var i = 0;
                var j = 0;
                var pos = 0;

                for (i = 0; i < 100; i++)
                {
                    for (j = 0; j < 100; j++)
                    {
                        // The upper bound of Random.Next is exclusive, so weights fall in 100 to
                        // 299.
                        var weight = random.Next(100, 300);

                        // X is the outer index i and Y the inner index j, so each of the 100 X
                        // columns is filled with 100 Y cells before X moves on.
                        values[pos++] = new WeightedPoint(i, j, weight);
                    }
                }

                return values;
            }

            return true;
        }
    } // end class Charts
} // end namespace RFCoordinator.Utilities

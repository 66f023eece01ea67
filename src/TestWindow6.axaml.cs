/*
 * Window whose DataContext is an anonymous object holding HeatMapData, a 100 by 100 grid for its
 * XAML to bind.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using System;


namespace RFCoordinator;

public partial class TestWindow6 : Window
{
    public TestWindow6()
    {
        InitializeComponent();

        DataContext = new
        {
            HeatMapData = GenerateHeatMap()
        };
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
    
    private double[,] GenerateHeatMap()
    {
        double[,] heatMap = new double[100, 100];
        for (int x = 0; x < 100; x++)
        {
            for (int y = 0; y < 100; y++)
            {
                // One sine period per axis, so values stay within -1 to 1: x=25, y=75 gives 1·(-1)
                // = -1.
                heatMap[x, y] = Math.Sin(2 * Math.PI * x / 100) * Math.Sin(2 * Math.PI * y / 100);
            }
        }
        return heatMap;
    }
}

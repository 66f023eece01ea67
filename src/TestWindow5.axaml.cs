/*
 * Code-behind for a window that loads its XAML, then, if the chart LvChart1 is found, has
 * Charts.ShowHeatMap draw on it.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using RFCoordinator.Utilities;


namespace RFCoordinator;

public partial class TestWindow5 : Window
{
    public TestWindow5()
    {
        InitializeComponent();
        
        LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart? thechartFound =
            this.Find<LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart>("LvChart1");
        if (thechartFound != null)
        {
            Charts.ShowHeatMap(thechartFound);
        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

/*
 * Code-behind for a window that loads its XAML and then looks up the chart named LvChart1.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace RFCoordinator;

public partial class TestWindow3 : Window
{
    public TestWindow3()
    {
        InitializeComponent();
        
        var TheChartFound = this.Find<LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart>("LvChart1");
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

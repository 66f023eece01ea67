/*
 * Code-behind for a window that draws a timecourse on the chart LvChart1 through Charts, once when
 * constructed and again on each click of btn_Update. The chart's series count picks the call: none
 * means CreateTimecourse, any means UpdateTimecourse, both with configuration number 0.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ImdSharp;
using LiveChartsCore;
using System.Linq;
using RFCoordinator.Utilities;
using RFExplorer;
using SkiaSharp;


namespace RFCoordinator;

public partial class TestWindow8 : Window
{
    public TestWindow8()
    {
        InitializeComponent();
        
        LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart? thechartFound =
            this.Find<LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart>("LvChart1");
        if (thechartFound != null)
        {
            // CONFIGURE
            int configNumber = 0;

            
            
            
            // UPDATE THE TIMECOURSE
            int countOfSeries = thechartFound.Series.Count();
            // A chart without series has no timecourse yet, so it is built rather than updated.
            if (countOfSeries == 0)
            {
                Charts.CreateTimecourse(thechartFound, configNumber);
            }
            else
            {
                Charts.UpdateTimecourse(thechartFound, configNumber);
            }
        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Click handler that tells buttons apart by Name; only btn_Update refreshes the chart,
    /// repeating the constructor's create-or-update step.
    /// </summary>
    public void btn_OnClick(object? sender, RoutedEventArgs e)
    {
        Button? senderButton = sender as Button;
        string? senderName = senderButton.Name;
        
        if (senderName == "btn_Update")
        {
            LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart? thechartFound =
                this.Find<LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart>("LvChart1");
            if (thechartFound != null)
            {
                // CONFIGURE
                int configNumber = 0;

                // UPDATE THE TIMECOURSE
                int countOfSeries = thechartFound.Series.Count();
                if (countOfSeries == 0)
                {
                    Charts.CreateTimecourse(thechartFound, configNumber);
                }
                else
                {
                    Charts.UpdateTimecourse(thechartFound, configNumber);
                }
            }
        }
        else
        {
            // Any other button reports the mismatch by replacing its own caption.
            senderButton.Content = "No clue which Button you are!";
        }
    }
}

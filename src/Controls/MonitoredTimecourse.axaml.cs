/*
 * Draws a timecourse in the "LvChart1" chart through Charts, creating the series when the chart
 * has none and updating them otherwise. Each new instance draws the element at a static index
 * shared by all instances, then advances that index, wrapping at the count of
 * Monitored.MonitoredFreqsMHz. The update button redraws element 0, and only while
 * AppData.OurDataContext is set.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Linq;
using RFCoordinator.Models;
using RFCoordinator.ViewModels;
using RFCoordinator.Utilities;

namespace RFCoordinator.Controls
{
    public partial class MonitoredTimecourse : UserControl
    {
        /// <summary>
        /// Shared by all instances, so successive controls step through the monitored elements in
        /// turn.
        /// </summary>
        static private int m_idxNextElem;
        
        public MonitoredTimecourse()
        {
            InitializeComponent();
            OnUpdateMonitoredTimecourse();
        }
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        private void OnUpdateMonitoredTimecourse()
        {
            var LvChartControl = this.Find<LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart>("LvChart1");
            if (LvChartControl != null)
            {
                int nSeries = LvChartControl.Series.Count();
                if (nSeries == 0)
                { 
                    Charts.CreateTimecourse(LvChartControl, m_idxNextElem);
                }
                else
                {
                    Charts.UpdateTimecourse(LvChartControl, m_idxNextElem);
                }
                int NMaxElems = Monitored.MonitoredFreqsMHz.Count;
                m_idxNextElem++;
                // With three monitored frequencies, index 2 becomes 3 and wraps to 0; an empty
                // list also resets it to 0.
                if (m_idxNextElem >= NMaxElems)
                { 
                    m_idxNextElem = 0;
                }   
            }   
        }
        public void btn_OnClick(object sender, RoutedEventArgs e)
        {                                      
            var btn = sender as Button;
            if (btn.Name == "btn_Update")
            {
                var LvChartControl = this.Find<LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart>("LvChart1");
                if ((AppData.OurDataContext != null) && (LvChartControl != null))
                {
                    // Always element 0; the shared index is neither read nor advanced here.
                    int idxElem = 0;
                    int nSeries = LvChartControl.Series.Count();
                    if (nSeries == 0)
                    { 
                        Charts.CreateTimecourse(LvChartControl, idxElem);
                    }
                    else
                    {
                        Charts.UpdateTimecourse(LvChartControl, idxElem);
                    }
                }
            }
            else
            {
                btn.Content = $"No clue which Button you are!";
            }
        }
    }
}

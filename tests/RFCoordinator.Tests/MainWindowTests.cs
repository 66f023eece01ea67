/*
 * Checks that the main window opens with the shared control panel under the name CtrlPnl1, a full
 * set of initialized monitored rows, and a spectrum chart whose single x axis spans the current
 * start and stop frequencies.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using RFCoordinator.Controls;
using RFCoordinator.Models;
using Xunit;

namespace RFCoordinator.Tests
{
    public class MainWindowTests
    {
        [AvaloniaFact]
        public void MainWindowOpensWithControlPanelRowsAndPreparedChart()
        {
            MainWindow window = TestApp.MainWindow;

            Assert.Same(TestApp.ControlPanel, window.FindControl<ControlPanel>("CtrlPnl1"));
            // The table must already hold its maximum number of rows before any set exists.
            Assert.Equal(Monitored.MAX_MONITORED_ITEMS, Monitored.OurTableItems.Count);
            Assert.True(Monitored.IsInitialized_TableItems);

            var xAxis = MainWindow.OurSpectrumChart.XAxes.Single();
            Assert.Equal(Settings.CurrentStartFreqMHz, xAxis.MinLimit);
            Assert.Equal(Settings.CurrentStopFreqMHz, xAxis.MaxLimit);
            Assert.NotEmpty(MainWindow.OurSpectrumChart.Series);
        }
    }
}

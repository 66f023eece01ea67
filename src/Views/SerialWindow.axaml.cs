/*
 * When the window opens, it shows the identity of the analyzer held by Support.OurRfExplorer and
 * records in AppData.SerialStatus whether there was one.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using RFCoordinator.Models;
using RFCoordinator.Utilities;

namespace RFCoordinator.Views;

public partial class SerialWindow : Window
{
    public SerialWindow()
    {
        InitializeComponent();
        this.Opened += OnOpened;
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Asks the analyzer when the window opens, because OnTestSerial resets AppData.SerialStatus
    /// between creating and showing it: 1 when an analyzer answered, 0 when none did.
    /// </summary>
    private void OnOpened(object? sender, EventArgs e)
    {
        TextBlock txtSerialInfo = this.Find<TextBlock>("txtSerialInfo");

        var rfExplorer = Support.OurRfExplorer;
        // A null analyzer means none is connected, so the text and status below report that
        // instead of reading its properties.
        if (rfExplorer != null)
        {
            // Four lines, one per property; string interpolation formats the range bounds with the
            // current culture, so they may show a comma as the decimal separator.
            txtSerialInfo.Text = $"Serial Number:  {rfExplorer.SerialNumber}\n" +
                                 $"Radio Module:  {rfExplorer.RadioModule}\n" +
                                 $"Range:  {rfExplorer.MinFrequencyMHz} - {rfExplorer.MaxFrequencyMHz} MHz\n" +
                                 $"Sweep Points:  {rfExplorer.SweepPoints}";
            AppData.SerialStatus = 1;
        }
        else
        {
            txtSerialInfo.Text = "No RF Explorer answered.";
            AppData.SerialStatus = 0;
        }
    }

    public void btn_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}

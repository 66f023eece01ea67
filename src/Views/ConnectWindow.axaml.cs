/*
 * Builds the connect window, loading its controls and layout from the matching XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace RFCoordinator.Views;

public partial class ConnectWindow : Window
{
    public ConnectWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

/*
 * Builds the licence window, loading its controls and layout from the matching XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace RFCoordinator.Views;

public partial class LicenseWindow : Window
{
    public LicenseWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

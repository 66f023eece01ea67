/*
 * Builds the splash screen, loading its controls and layout from the matching XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace RFCoordinator.Views;

public partial class SplashScreen : Window
{
    public SplashScreen()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

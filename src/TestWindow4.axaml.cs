/*
 * Code-behind for a window that only loads its XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;


namespace RFCoordinator;

public partial class TestWindow4 : Window
{
    public TestWindow4()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

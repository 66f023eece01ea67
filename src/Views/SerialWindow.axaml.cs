using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace RFCoordinator.Views;

public partial class SerialWindow : Window
{
    public SerialWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public void btn_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}

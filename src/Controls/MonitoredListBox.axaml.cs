/*
 * Loads this control's XAML, then puts the control and its "ListBox1" items control in static
 * fields of MainWindowViewModel.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.Messaging;
using RFCoordinator.ViewModels;

namespace RFCoordinator.Controls
{
    public partial class MonitoredListBox : UserControl
    {
        public MonitoredListBox()
        {
            InitializeComponent();

            MainWindowViewModel._ourMonitoredListBox = this;
            // Runs after InitializeComponent, since Find can only locate "ListBox1" once the XAML
            // is loaded.
            MainWindowViewModel._ourListBox = this.Find<ItemsControl>("ListBox1"); 
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}

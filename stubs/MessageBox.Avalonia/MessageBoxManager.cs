// STAND-IN for the MessageBox.Avalonia package: the package is served only for Avalonia 12, with
// another API. This holds just the members RFCoordinator calls: a plain Avalonia window with the
// text in a ScrollViewer and one button per answer.
using System.Threading.Tasks;
using global::Avalonia.Controls;
using global::Avalonia.Layout;
using global::Avalonia.Threading;
using MessageBox.Avalonia.DTO;
using MessageBox.Avalonia.Enums;

namespace MessageBox.Avalonia.Enums
{
    /// <summary>
    /// This stub has only Ok and YesNo, while the package also offers combinations such as OkCancel
    /// and YesNoCancel.
    /// </summary>
    public enum ButtonEnum { Ok, YesNo }

    /// <summary>
    /// This stub has only None and its window shows no icon, while the package offers icons such as
    /// Error, Info and Warning.
    /// </summary>
    public enum Icon { None }

    public enum ButtonResult { None, Ok, Yes, No }
}

namespace MessageBox.Avalonia.DTO
{
    public class MessageBoxStandardParams
    {
        public ButtonEnum ButtonDefinitions { get; set; } = ButtonEnum.Ok;
        public string ContentTitle { get; set; } = "";
        public string ContentMessage { get; set; } = "";
        public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterScreen;
        public bool CanResize { get; set; }
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public double MaxHeight { get; set; } = double.PositiveInfinity;
        public bool ShowInCenter { get; set; }
        public bool Topmost { get; set; }
    }
}

namespace MessageBox.Avalonia
{
    public static class MessageBoxManager
    {
        public static MessageBoxStandardWindow GetMessageBoxStandardWindow(string title, string text,
            ButtonEnum buttons = ButtonEnum.Ok, Icon icon = Icon.None,
            WindowStartupLocation location = WindowStartupLocation.CenterScreen)
        {
            return new MessageBoxStandardWindow(new MessageBoxStandardParams
            {
                ContentTitle = title, ContentMessage = text, ButtonDefinitions = buttons, WindowStartupLocation = location
            });
        }

        public static MessageBoxStandardWindow GetMessageBoxStandardWindow(MessageBoxStandardParams @params)
        {
            return new MessageBoxStandardWindow(@params);
        }
    }

    /// <summary>
    /// Shows the window on the UI thread, from whichever thread asks; Show and ShowDialog end with
    /// the button pressed (None when the window is closed).
    /// </summary>
    public class MessageBoxStandardWindow
    {
        private readonly MessageBoxStandardParams _params;
        private readonly TaskCompletionSource<ButtonResult> _result = new TaskCompletionSource<ButtonResult>();

        public MessageBoxStandardWindow(MessageBoxStandardParams p)
        {
            _params = p;
        }

        public Task<ButtonResult> Show() => ShowDialog(null);

        public Task<ButtonResult> ShowDialog(Window owner) =>
            Dispatcher.UIThread.CheckAccess() ? Open(owner) : Dispatcher.UIThread.InvokeAsync(() => Open(owner));

        private Task<ButtonResult> Open(Window owner)
        {
            var p = _params;
            var window = new Window
            {
                Title = p.ContentTitle, SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = p.MaxWidth, MaxHeight = p.MaxHeight, CanResize = p.CanResize, Topmost = p.Topmost,
                WindowStartupLocation = p.WindowStartupLocation
            };
            window.Closed += (s, e) => _result.TrySetResult(ButtonResult.None);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
            if (p.ButtonDefinitions == ButtonEnum.YesNo)
            {
                buttons.Children.Add(NewButton(window, "Yes", ButtonResult.Yes));
                buttons.Children.Add(NewButton(window, "No", ButtonResult.No));
            }
            else
            {
                buttons.Children.Add(NewButton(window, "OK", ButtonResult.Ok));
            }

            var panel = new DockPanel { Margin = new global::Avalonia.Thickness(12) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new ScrollViewer { Content = new TextBlock { Text = p.ContentMessage, TextWrapping = global::Avalonia.Media.TextWrapping.Wrap } });
            window.Content = panel;

            if (owner == null)
                window.Show();
            else
                _ = window.ShowDialog(owner);
            return _result.Task;
        }

        private Button NewButton(Window window, string text, ButtonResult result)
        {
            var button = new Button { Content = text, Name = "btn" + text };
            button.Click += (s, e) => { _result.TrySetResult(result); window.Close(); };
            return button;
        }
    }
}

// STAND-IN for the MessageBox.Avalonia package: the package is served only for Avalonia 12, with
// another API. This holds just the members RFCoordinator calls: a plain Avalonia window with the
// text in a ScrollViewer and one button per answer.
using System.Threading.Tasks;
using global::Avalonia.Controls;
using global::Avalonia.Layout;
using MessageBox.Avalonia.DTO;
using MessageBox.Avalonia.Enums;

namespace MessageBox.Avalonia.Enums
{
    public enum ButtonEnum { Ok, YesNo }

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
    /// Builds the window; Show and ShowDialog end with the button pressed (None when closed).
    /// </summary>
    public class MessageBoxStandardWindow
    {
        public Window Window { get; }
        private readonly TaskCompletionSource<ButtonResult> _result = new TaskCompletionSource<ButtonResult>();

        public MessageBoxStandardWindow(MessageBoxStandardParams p)
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
            if (p.ButtonDefinitions == ButtonEnum.YesNo)
            {
                buttons.Children.Add(NewButton("Yes", ButtonResult.Yes));
                buttons.Children.Add(NewButton("No", ButtonResult.No));
            }
            else
            {
                buttons.Children.Add(NewButton("OK", ButtonResult.Ok));
            }

            var panel = new DockPanel { Margin = new global::Avalonia.Thickness(12) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new ScrollViewer { Content = new TextBlock { Text = p.ContentMessage, TextWrapping = global::Avalonia.Media.TextWrapping.Wrap } });

            Window = new Window
            {
                Title = p.ContentTitle, Content = panel, SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = p.MaxWidth, MaxHeight = p.MaxHeight, CanResize = p.CanResize, Topmost = p.Topmost,
                WindowStartupLocation = p.WindowStartupLocation
            };
            Window.Closed += (s, e) => _result.TrySetResult(ButtonResult.None);
        }

        private Button NewButton(string text, ButtonResult result)
        {
            var button = new Button { Content = text, Name = "btn" + text };
            button.Click += (s, e) => { _result.TrySetResult(result); Window.Close(); };
            return button;
        }

        public Task<ButtonResult> Show()
        {
            Window.Show();
            return _result.Task;
        }

        public Task<ButtonResult> ShowDialog(Window owner)
        {
            if (owner == null)
                return Show();
            _ = Window.ShowDialog(owner);
            return _result.Task;
        }
    }
}

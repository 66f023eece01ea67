/*
 * Wraps MessageBox.Avalonia standard windows, centred on screen with no icon, so a caller can
 * await the box closing or, for yes/no, the answer.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using MessageBox.Avalonia;
using MessageBox.Avalonia.Enums;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// Message boxes whose answer is awaited.
    /// </summary>
    public static class MyMessageBox
    {
        public static async Task ShowSimple(string title, string text)
        {
            await MessageBoxManager.GetMessageBoxStandardWindow(title, text, ButtonEnum.Ok, Icon.None, WindowStartupLocation.CenterScreen).Show();
        }

        public static async Task<bool> ShowSimpleYesNo(string title, string text)
        {
            var result = await MessageBoxManager.GetMessageBoxStandardWindow(title, text, ButtonEnum.YesNo, Icon.None, WindowStartupLocation.CenterScreen).Show();
            // Any result other than Yes counts as no.
            return result == ButtonResult.Yes;
        }
    }
}

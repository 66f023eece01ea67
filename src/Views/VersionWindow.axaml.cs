/*
 * Version-check window: it shows the running version from AppData, and its buttons open the
 * product page in the system browser, close the window, or download an XML document and show the
 * version it lists. The click handler picks its action from the clicked button's Name. The link
 * and cancel paths set AppData.VersionStatus to Exit before closing. The download and parse run on
 * a thread-pool task, which hands the version back through a captured local. Errors on that task
 * show up as message boxes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using MessageBox.Avalonia.Enums;
using MessageBox.Avalonia;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Xml;
using static RFCoordinator.Utilities.Support;
using System.Net;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Avalonia.Common;

namespace RFCoordinator.Views
{
    public partial class VersionWindow : Window
    {
        public VersionWindow()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because FindControl only finds controls once the
            // XAML has been loaded.
            this.FindControl<TextBlock>("CurrentVersionTextBlock").Text = AppData.VersionNumber;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Picks the launcher by platform; on any platform other than Windows, Linux or macOS
        /// nothing is opened.
        /// </summary>
        public static void OpenBrowser(string url)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // UseShellExecute is needed so the shell opens the URL with its handler, since a
                // URL is not an executable that Process.Start can run directly.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                Process.Start("xdg-open", url);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                Process.Start("open", url);
            }
        }

        public async void btn_OnClick(object sender, RoutedEventArgs e)
        {
            ProgressBar _progressBar = this.FindControl<ProgressBar>("progressBar");
            TextBlock _txtLatest = this.FindControl<TextBlock>("LatestVersionTextBlock");
            Button _btnCheck = this.FindControl<Button>("BtnCheck");

            // The null-forgiving cast means a sender that is not a Button throws here; a Button
            // whose Name matches no case does nothing.
            string name = ((sender as Button)!).Name;
            switch (name)
            {
                case "btnLatestLink":
                    OpenBrowser ("https://www.vendor.example/product/");
                    // Exit is written to shared AppData before Close, so it is already set when
                    // the window's closing completes.
                    AppData.VersionStatus = enumVersionStatus.Exit;
                    this.Close();
                    break;
                case "BtnCancel":
                    AppData.VersionStatus = enumVersionStatus.Exit;
                    this.Close();
                    break;
                case "BtnCheck":
                    _progressBar.IsVisible = true;
                    // Fixed three-second wait with the progress bar shown, before the request
                    // starts.
                    await Task.Delay(3000);
                    string strLatestVersion = await CheckLatestVersion();
                    // A null or empty result, from a failed download, a bad document or no version
                    // element, is shown as 0.0.0.0.
                    if (!string.IsNullOrEmpty(strLatestVersion))
                    {
                        _txtLatest.Text = strLatestVersion;
                    }
                    else
                    {
                        _txtLatest.Text = "0.0.0.0";
                    }

                    // This button is no longer necessary when we have waited for the response from the web site
                    _btnCheck.IsEnabled = false;
                    // With the button disabled, the check can run only once per window.
                    _progressBar.IsVisible = false;

                    break;
            }
        }


        private async Task<string>CheckLatestVersion()
        {
            string strLatestVersion = "";

            try
            {

                _ = await Task.Run(() =>
                {
                    using (WebClient client = new WebClient())
                    {
                        try
                        {
                            // The environment variable, when set, overrides the built-in address
                            // of the version document.
                            using (StringReader sreader = new StringReader(client.DownloadString(
                                Environment.GetEnvironmentVariable("RFCOORDINATOR_VERSION_URL") ?? "https://downloads.vendor.example/RFCoordinator-Version.xml")))
                            {

                                XmlReader textReader = XmlReader.Create(sreader);
                                textReader.MoveToContent();
                                // The root element must be named theapp; any other root skips
                                // parsing and falls through to return null.
                                if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "theapp")
                                {
                                    string CurrentElementName = "";
                                    // Tracks the most recently opened element, so the first
                                    // non-empty text read while that name is version is taken, at
                                    // any depth.
                                    while (textReader.Read())
                                    {
                                        if (textReader.NodeType == XmlNodeType.Element)
                                        {
                                            CurrentElementName = textReader.Name;
                                        }
                                        else
                                        {
                                            if ((textReader.NodeType == XmlNodeType.Text) && (textReader.HasValue))
                                            {
                                                if (CurrentElementName == "version")
                                                {
                                                    // Writes the captured outer local that
                                                    // CheckLatestVersion returns. Version normalizes the
                                                    // text, so "1.02.3" becomes "1.2.3"; text that is
                                                    // not a version throws and goes to the catch below.
                                                    strLatestVersion = new Version(textReader.Value).ToString();
                                                    return strLatestVersion;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached when no version text was found, leaving the outer local
                            // empty.
                            return null;
                        }
                        catch (Exception e)
                        {
                            // Both download and parse failures are reported here, on the UI thread,
                            // and Show is not awaited.
                            string strMessage = $"ERROR: File:{S3Utils.__FILE__()}, Line{S3Utils.__LINE__()}, Message: {e.Message}";
                            Dispatcher.UIThread.Post(() =>
                            {
                                var box = MessageBoxManager.GetMessageBoxStandardWindow("VERSION ERROR",
                                    strMessage, ButtonEnum.Ok, MessageBox.Avalonia.Enums.Icon.None, WindowStartupLocation.CenterScreen);
                                _ = box.Show();
                            });
                            // The outer local keeps whatever it held before the failure, normally
                            // the empty string.
                            return null;
                        }
                    }

                }).ConfigureAwait(true);
            }
            catch (Exception e)
            {
                // Covers failures outside the inner try, such as creating the WebClient, and
                // reports them through MyException.
                MyException(__FILE__(), __LINE__(), e.Message);
                return strLatestVersion;
            }

            return strLatestVersion;
        }
    }
}

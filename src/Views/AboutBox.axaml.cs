/*
 * About dialog that, on construction, shows the version from AppData.VersionNumber, the installed
 * and loaded USB-serial drivers reported by USBSerialDriver, and the serial number of
 * Support.OurRfExplorer, with NONE or UNKNOWN when a value is missing. The shared button handler
 * either closes the dialog or opens the license text file in a platform editor and then closes. A
 * static helper builds a styled presenter for the EULA link text.
 */
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using System.Diagnostics;


namespace RFCoordinator.Views;

public partial class AboutBox : Window
{
    public AboutBox()
    {
        InitializeComponent();
        
        // Add version number
        Label lblVersion = this.Find<Label>("lblVersion");
        lblVersion.Content = $@"Version: {AppData.VersionNumber}";
        
        // Driver?
        TextBlock txtDriverInstalled = this.FindControl<TextBlock>("txtDriverInstalled");
        TextBlock txtDriverLoaded = this.FindControl<TextBlock>("txtDriverLoaded");
        TextBlock txtDeviceSerial = this.FindControl<TextBlock>("txtDeviceSerial");

        // Each check returns whether a driver was found and fills its string through ref; the
        // string is shown only when the check returns true.
        string installedInfoStr = "";
        bool driverInstalled = USBSerialDriver.CheckInstalledSerialDrivers(ref installedInfoStr);
        string loadedInfoStr = "";
        bool driverLoaded = USBSerialDriver.CheckLoadedSerialDrivers(ref loadedInfoStr);

        if (driverInstalled == true)
        {
            txtDriverInstalled.Text = $@"Installed USB-Serial Driver:  {installedInfoStr}";
        }
        else
        {
            txtDriverInstalled.Text = "Installed USB-Serial Driver:  NONE";
        }

        if (driverLoaded == true)
        {
            txtDriverLoaded.Text = $@"Loaded USB-Serial Driver:  {loadedInfoStr}";
        }
        else
        {
            txtDriverLoaded.Text = "Loaded USB-Serial Driver:  NONE";
        }

        // A missing device and a device without a serial number both show UNKNOWN.
        if (Support.OurRfExplorer != null)
        {
            if (Support.OurRfExplorer.SerialNumber != null)
            {
                txtDeviceSerial.Text = $@"Device S/N:  {Support.OurRfExplorer.SerialNumber}";
            }
            else
            {
                txtDeviceSerial.Text = "Device S/N:  UNKNOWN";
            }
        }
        else
        {
            txtDeviceSerial.Text = "Device S/N:  UNKNOWN";
        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    // Presenter for the EULA link: blue, underlined text
    private static ContentPresenter BuildEulaPresenter()
    {
        ContentPresenter presenter = new ContentPresenter
        {
            Content = "End-User License Agreement (EULA)"
        };

        // The selector matches TextBlock controls inside the presenter, so the color, size and
        // underline reach the rendered text rather than the presenter itself.
        Style textStyle = new Style(x => x.OfType<TextBlock>());
        textStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brush.Parse("DodgerBlue")));
        textStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 14d));
        textStyle.Setters.Add(new Setter(TextBlock.TextDecorationsProperty, TextDecorationCollection.Parse("Underline")));
        presenter.Styles.Add(textStyle);

        return presenter;
    }
    
    /// <summary>
    /// Dispatches on the clicked button's Name: btnExit closes at once, btnEULA opens the license
    /// file and then closes, and any other name returns with the dialog left open.
    /// </summary>
    public void btn_OnClick(object? sender, RoutedEventArgs e)
    {
        Button? senderButton = sender as Button;
        string? senderName = senderButton.Name;

        switch (senderName)
        {
            case "btnExit":
            {
                Close();
                return;
            }
            case "btnEULA":
            {
                // Show the EULA
                if (AppData.OurOperatingSystemType == OperatingSystemType.WinNT)
                {
                    // Notepad receives a relative file name, so it is resolved against the current
                    // working directory.
                    Process.Start("notepad.exe", "RFCoordinator-License.txt");
                }
                else if (AppData.OurOperatingSystemType == OperatingSystemType.OSX)
                {
                    // On macOS the open command starts TextEdit on the file without a shell or a
                    // window of its own, and the wait below holds the dialog until open returns.
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = "open",
                        Arguments =
                            $"-a TextEdit RFCoordinator-License.txt",
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                    };

                    Process? process = Process.Start(startInfo);
                    process?.WaitForExit();
                }
                
                // Break rather than return falls through to the Close below, so the dialog also
                // closes on platforms where nothing is launched.
                break;
            }
            default:
                return;
        }

        this.Close();
    }
}

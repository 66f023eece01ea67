/*
 * Holds a bindable splash status message and a token that Cancel signals so other code can stop
 * its work.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading;

namespace RFCoordinator.ViewModels;

public partial class SplashScreenViewModel : ObservableObject
{
    [ObservableProperty] private string _splashMessage = "Starting application...";
    public void Cancel()
    {
        // This is set before cancelling, so bound views show the message first.
        SplashMessage = "Cancelling...";
        _cts.Cancel();
    }

    private readonly CancellationTokenSource _cts = new();
    public CancellationToken CancellationToken => _cts.Token;
}

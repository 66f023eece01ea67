/*
 * Closes the version window registered in AppData and signals a token that callers can observe.
 */
using ReactiveUI;
using System.Reactive;
using System.Threading;

namespace RFCoordinator.ViewModels;
public class VersionViewModel : ViewModelBase
{
    private CancellationTokenSource _cts = new();
    public void OnCancel() 
    {
        // This is skipped when no window is registered, but the token is still cancelled.
        if (Models.AppData.m_VersionWindow is not null)
        {
            Models.AppData.m_VersionWindow!.Close();
        }
        _cts.Cancel();
    }

    public CancellationToken CancellationToken => _cts.Token;
}

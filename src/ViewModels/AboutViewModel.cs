/*
 * View model for the about box: Cancel closes the window held in AppData.m_AboutBox, if set, then
 * cancels the token source whose token requests can watch.
 */
using System.Reactive.Linq;
using System.Reactive;
using CommunityToolkit.Mvvm.Input;
using System.Threading;
using RFCoordinator.Models;

namespace RFCoordinator.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        public void Cancel()
        {
            if (AppData.m_AboutBox != null)
                AppData.m_AboutBox.Close();
            _cts.Cancel();
        }

        // cancellation token used when making requests
        public CancellationToken CancellationToken => _cts.Token;
        CancellationTokenSource _cts = new CancellationTokenSource();
    }
}

/*
 * Backs the connect window: OnCancel closes that window and then the main window, each only if
 * AppData holds it, then cancels the token exposed for requests.
 */
using System.Reactive.Linq;
using System.Reactive;
using CommunityToolkit.Mvvm.Input;
using System.Threading;
using RFCoordinator.Models;

namespace RFCoordinator.ViewModels
{
    public class ConnectViewModel : ViewModelBase
    {
        public void OnCancel()
        {
            if (AppData.m_ConnectWindow != null)
                AppData.m_ConnectWindow.Close();
            if (AppData.m_MainWindow != null)
                AppData.m_MainWindow.Close();
            _cts.Cancel();
        }

        // cancellation token used when making requests
        public CancellationToken CancellationToken => _cts.Token;
        /// <summary>
        /// One source per view model, so once cancelled its token stays cancelled.
        /// </summary>
        CancellationTokenSource _cts = new CancellationTokenSource();
    }
}

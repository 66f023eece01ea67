/*
 * Backs the license window: OnCancel closes that window and then the main window, each only if
 * AppData holds it, then cancels the token exposed for requests.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using CommunityToolkit.Mvvm.Input;
using ReactiveUI;
using RFCoordinator.Models;

namespace RFCoordinator.ViewModels
{
    public class LicenseViewModel : ViewModelBase
    {
        public void OnCancel()
        {
            if (AppData.m_LicenseWindow != null)
                AppData.m_LicenseWindow.Close();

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

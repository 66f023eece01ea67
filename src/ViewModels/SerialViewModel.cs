using Avalonia.Media;
using Avalonia.Platform;
using ImdSharp;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using System.Threading;

namespace RFCoordinator.ViewModels;

public class SerialViewModel : ViewModelBase
{
    #region Events
    /// <summary>
    /// Closes the serial and main windows before signalling cancellation, so listeners on the
    /// token run after those windows are closed.
    /// </summary>
    public void OnCancel()
    {
        if (null != AppData.m_SerialWindow)
        {
            AppData.m_SerialWindow.Close();
        }

        if (null != AppData.m_MainWindow)
        {
            AppData.m_MainWindow.Close();
        }

        _cts.Cancel();
    }

    /// <summary>
    /// Every caller gets a token from the same source; once cancelled it stays cancelled for the
    /// life of this view model.
    /// </summary>
    public CancellationToken CancellationToken => _cts.Token;
    #endregion // Events

    #region Globals

    private CancellationTokenSource _cts = new CancellationTokenSource();
    #endregion // Globals
}

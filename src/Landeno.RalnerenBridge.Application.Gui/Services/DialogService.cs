/*
 * Opens the about, login-expired and import-progress windows for the rest of the application. The
 * about and login-expired windows are modal on the calling thread and reuse the injected view
 * models, so their state carries over between openings. The progress window instead gets its own
 * STA thread and dispatcher loop and is fed by the shared IProgress instance, which must be an
 * ImportProgress.
 */
using Landeno.RalnerenBridge.Application.Abstractions;
using Landeno.RalnerenBridge.Application.Gui.Views.Windows;
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Application.ViewModels.Services;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;
using System.Windows.Threading;

namespace Landeno.RalnerenBridge.Application.Gui.Services;

public sealed class DialogService : IDialogService
{
    private readonly ILogger<DialogService> _logger;
    private readonly LoginExpiredWindowViewModel _loginExpiredWindowViewModel;
    private readonly AboutWindowViewModel _aboutWindowViewModel;
    private readonly IProgress<ProgressEvent> _progress;

    public DialogService(ILogger<DialogService> logger, LoginExpiredWindowViewModel loginExpiredWindowViewModel, AboutWindowViewModel aboutWindowViewModel,
        IProgress<ProgressEvent> progress)
    {
        _logger = logger;
        _loginExpiredWindowViewModel = loginExpiredWindowViewModel;
        _aboutWindowViewModel = aboutWindowViewModel;
        _progress = progress;
    }


    /// <summary>
    /// ShowDialog blocks until the window closes; an exception from the window is logged and
    /// swallowed, so the caller gets none and the finish log still runs.
    /// </summary>
    public void ShowAbout()
    {
        _logger.MethodCalled();
        try
        {
            AboutWindow aboutWindow = new(_aboutWindowViewModel);
            aboutWindow.ShowDialog();
        }
        catch (Exception ex)
        {
            _logger.UnhandledException(ex);
        }
        _logger.MethodFinished();
    }

    public void ShowLoginExpired()
    {
        _logger.MethodCalled();
        try
        {
            LoginExpiredWindow loginExpiredWindow = new(_loginExpiredWindowViewModel);
            loginExpiredWindow.ShowDialog();
        }
        catch (Exception ex)
        {
            _logger.UnhandledException(ex);
        }
        _logger.MethodFinished();
    }

    /// <summary>
    /// Returns once the window listens for progress, so no early tick is missed; the progress
    /// window runs on its own thread so it keeps updating while the calling thread does the import.
    /// </summary>
    public void ShowImportProgress(int progressSteps, CancellationTokenSource cts)
    {
        // Signalled after the window is built, or from finally if building fails, so the Wait at
        // the end cannot block forever on a thrown constructor or cast.
        var listening = new ManualResetEventSlim();
        Thread thread = new Thread(() =>
        {
            try
            {
                // The cast throws InvalidCastException unless the registered
                // IProgress<ProgressEvent> is an ImportProgress; that lands in the catch below.
                ProgressWindow progressWindow = new ProgressWindow(new ProgressWindowViewModel(), (ImportProgress)_progress, progressSteps, cts);
                listening.Set();
                progressWindow.Show();
                // Runs this thread's message loop so the non-modal window keeps processing input
                // and progress updates until the dispatcher is shut down.
                Dispatcher.Run();
            }
            catch (Exception ex)
            {
                _logger.UnhandledException(ex);
            }
            finally
            {
                listening.Set();
            }
        });

        // WPF windows need a single-threaded apartment; as a background thread it will not keep
        // the process alive on exit.
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        listening.Wait();
    }
}

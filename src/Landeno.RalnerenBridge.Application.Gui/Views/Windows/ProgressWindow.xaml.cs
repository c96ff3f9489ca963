/*
 * Shows import progress bound to a ProgressWindowViewModel and forwards ImportProgress reports to
 * it on this window's dispatcher. The window closes itself once ProgressValue reaches 100. If the
 * user closes it earlier, a confirmation either cancels the shared token source or keeps the
 * window open. When it has closed, both subscriptions are removed and the dispatcher is shut down.
 */
using System.ComponentModel;
using System.Windows;
using Landeno.RalnerenBridge.Application.Gui.Services;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Application.ViewModels.Services;
using Landeno.RalnerenBridge.Domain.Abstractions;
using CancellationToken = System.Threading.CancellationToken;
using CancellationTokenSource = System.Threading.CancellationTokenSource;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Windows;

public partial class ProgressWindow
{
    private readonly ProgressWindowViewModel _viewModel;
    private readonly ImportProgress _progress;
    private readonly CancellationTokenSource _cts;
    /// <summary>
    /// This is set just before the code-driven Close, so OnClosing skips the confirmation.
    /// </summary>
    private bool _isClosingFromCode;

    public ProgressWindow(
        ProgressWindowViewModel viewModel,
        ImportProgress progress,
        int progressSteps,
        CancellationTokenSource cts)
    {
        InitializeComponent();

        _viewModel = viewModel;
        _progress = progress;
        _cts = cts;
        _viewModel.SetProgressSteps(progressSteps);
        DataContext = _viewModel;
        // The embedded ImportView gets the same view model, so its DataContextChanged handler can
        // attach to LogEntries for auto-scrolling.
        ImportViewControl.DataContext = _viewModel;
        Icon = StartupServices.LoadIcon(Icons.RalneRen_Logo_16x16);

        _progress.ProgressReported += OnProgressReported;
        _viewModel.PropertyChanged += OnViewModelPropertyChanged;

        Closing += OnClosing;
        Closed += (s, e) =>
        {
            _progress.ProgressReported -= OnProgressReported;
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            // Stops this window's dispatcher once it closes; the window runs on its own UI thread
            // (see DialogService.ShowImportProgress).
            Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Normal);
        };
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        if (_isClosingFromCode)
        {
            return;
        }
                
        // At 100 or more the import is complete, so closing proceeds without asking.
        if (_viewModel.ProgressValue >= 100)
        {
            return;
        }
        
        var result = MessageBox.Show(Translations.ConfirmCancelImport,
            Translations.CancelImport,
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);

        // Yes signals cancellation and lets the close continue. No sets e.Cancel, which keeps the
        // window open and the import running.
        if (result == MessageBoxResult.Yes)
        {
            _cts.Cancel();
        }
        else
        {
            e.Cancel = true;
        }
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only a ProgressValue change reaching 100 or more triggers the automatic close.
        if (e.PropertyName != nameof(ProgressWindowViewModel.ProgressValue) || _viewModel.ProgressValue < 100)
        {
            return;
        }

        _isClosingFromCode = true;
        Close();
    }

    private void OnProgressReported(object? sender, ProgressReportedEventArgs e)
    {
        if (Dispatcher.CheckAccess()) // Check if we are already on the dispatcher's thread
        {
            _viewModel.ReportProgressEvent(e.Report);
        }
        else
        {
            // Use Invoke if you need to block until the UI finishes, but BeginInvoke is generally safer for async UI updates
            Dispatcher.BeginInvoke(() => { _viewModel.ReportProgressEvent(e.Report); });
        }
    }
}

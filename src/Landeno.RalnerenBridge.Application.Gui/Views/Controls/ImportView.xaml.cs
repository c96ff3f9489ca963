/*
 * Keeps the log viewer scrolled to the newest entry while the user stays at the bottom. Scrolling
 * up stops this until the user scrolls back down. The LogEntries subscription follows the
 * DataContext, moving from the old view model to the new one.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Landeno.RalnerenBridge.Application.ViewModels;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Controls;

public partial class ImportView
{
    private bool _followLogEntries = true;

    public ImportView()
    {
        InitializeComponent();
        DataContextChanged += ImportView_DataContextChanged;
    }

    private void LogViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Scroll events caused by new content are ignored, so added entries never switch following
        // off; only the user's own scrolling updates the flag.
        if (e.ExtentHeightChange != 0.0)
        {
            return;
        }

        // A one-unit tolerance counts an offset just short of the end as being at the bottom.
        _followLogEntries = LogViewer.VerticalOffset >= LogViewer.ScrollableHeight - 1;
    }

    private void ImportView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is ProgressViewModelBase oldViewModel)
        {
            oldViewModel.LogEntries.CollectionChanged -= LogEntries_CollectionChanged;
        }

        if (e.NewValue is ProgressViewModelBase newViewModel)
        {
            newViewModel.LogEntries.CollectionChanged += LogEntries_CollectionChanged;
        }
    }
    
    private void LogEntries_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // The scroll is queued on the dispatcher so ScrollToEnd runs on the UI thread, even if the
        // collection changes elsewhere.
        Dispatcher.InvokeAsync(() =>
        {
            if (_followLogEntries)
            {
                LogViewer.ScrollToEnd();
            }
        });
    }
}

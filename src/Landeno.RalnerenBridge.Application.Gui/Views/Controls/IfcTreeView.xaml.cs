/*
 * Passes tree selection changes to the bound view model's select command, and turns wheel input
 * over the panel into scrolling of MainScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Landeno.RalnerenBridge.Application.ViewModels;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Controls;

public partial class IfcTreeView : UserControl
{
    public IfcTreeView()
    {
        InitializeComponent();
    }

    private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (DataContext is IfcTreeViewModel vm)
        {
            // A selection that isn't a node view model becomes null.
            IfcTreeNodeViewModel? node = e.NewValue as IfcTreeNodeViewModel;
            if (vm.SelectItemCommand.CanExecute(node))
            {
                vm.SelectItemCommand.Execute(node);
            }
        }
    }

    private void StackPanel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (!e.Handled)
        {
            // A wheel turn toward the top gives a positive Delta, so an offset of 300 with Delta
            // 120 scrolls up to 180.
            MainScrollViewer.ScrollToVerticalOffset(MainScrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}

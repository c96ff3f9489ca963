/*
 * Code-behind that builds the shell control and binds the injected ShellViewModel as its
 * DataContext.
 */
using Landeno.RalnerenBridge.Application.ViewModels;
using System.Windows.Controls;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Controls;

public partial class ShellView : UserControl
{
    public ShellView(ShellViewModel shellViewModel)
    {
        InitializeComponent();
        DataContext = shellViewModel;
    }
}

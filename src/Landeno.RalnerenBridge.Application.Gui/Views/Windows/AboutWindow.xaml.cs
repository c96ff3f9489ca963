/*
 * Shows the about dialog with the application icon, using the injected AboutWindowViewModel as its
 * binding source.
 */
using System.Windows;
using Landeno.RalnerenBridge.Application.Gui.Services;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Windows;

public partial class AboutWindow
{
    public AboutWindow(
        AboutWindowViewModel aboutWindowViewModel)
    {
        InitializeComponent();
        Icon = StartupServices.LoadIcon(Icons.RalneRen_Logo_16x16);
        DataContext = aboutWindowViewModel;
    }
}

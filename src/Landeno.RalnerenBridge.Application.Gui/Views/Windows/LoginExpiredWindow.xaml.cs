/*
 * Shows the login-expired dialog with the application icon, using the injected
 * LoginExpiredWindowViewModel as its binding source.
 */
using System.Windows;
using Landeno.RalnerenBridge.Application.Gui.Services;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Windows;

public partial class LoginExpiredWindow
{
    public LoginExpiredWindow(LoginExpiredWindowViewModel loginExpiredWindowViewModel)
    {
        InitializeComponent();
        Icon = StartupServices.LoadIcon(Icons.RalneRen_Logo_16x16);
        DataContext = loginExpiredWindowViewModel;
    }
}

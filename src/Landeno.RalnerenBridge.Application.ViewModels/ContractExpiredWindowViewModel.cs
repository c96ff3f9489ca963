/*
 * Holds the bindable state for a window that shows a translated message and a logo. The
 * constructor sets the message text and logs entry and exit. The logo is converted from an icon
 * resource when each instance is created.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Infrastructure.Tracking;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class ContractExpiredWindowViewModel : ObservableObject
{
    #region Constructor
    public ContractExpiredWindowViewModel(ILogger<ContractExpiredWindowViewModel> logger)
    {
        logger.MethodCalled(".ctor");
        InfoText = Translations.ContractExpiredWindow;
        logger.MethodFinished(".ctor");
    }
    #endregion

    #region Properties
    [ObservableProperty]
    private string _infoText = string.Empty;

    [ObservableProperty]
    private ImageSource
        _logo = Icons.RalneRen_Logo_80x80.Convert();
    #endregion
}

/*
 * Supplies the text and logo that a login-expired window binds to. The constructor copies two
 * translated strings into observable properties and logs its entry and exit. The logo is converted
 * from embedded icon bytes when the instance is created.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;
using System.Windows.Media;

namespace Landeno.RalnerenBridge.Application.ViewModels
{
    public partial class LoginExpiredWindowViewModel : ObservableObject
    {
        public LoginExpiredWindowViewModel(ILogger<LoginExpiredWindowViewModel> logger)
        {
            logger.MethodCalled();
            LoginExpiredWindowText = Translations.LoginExpiredWindow;
            PleaseStartRalnerenText = Translations.PleaseStartRalneren;
            logger.MethodFinished();
        }

        /// <summary>
        /// Empty defaults keep the bound text non-null until the constructor assigns the translated
        /// strings.
        /// </summary>
        [ObservableProperty] private string _loginExpiredWindowText = string.Empty;
        [ObservableProperty] private string _pleaseStartRalnerenText = string.Empty;
        [ObservableProperty] private ImageSource? _logo = ByteArrayToImageSource.Convert(Icons.RalneRen_Logo_80x80);
    }
}

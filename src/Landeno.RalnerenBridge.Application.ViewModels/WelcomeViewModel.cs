/*
 * Supplies the welcome screen with three values: a banner slot holding the injected
 * RestartRalnerenViewModel as a plain object, the translated welcome text, and the logo decoded
 * once from the Icons resource bytes.
 */
using System.Globalization;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class WelcomeViewModel : ObservableObject
{
    [ObservableProperty]
    private object _restartRalnerenBanner;

    [ObservableProperty]
    private string _welcomeText;

    [ObservableProperty]
    private ImageSource _logo;

    public WelcomeViewModel(RestartRalnerenViewModel restartRalnerenViewModel)
    {
        _restartRalnerenBanner = restartRalnerenViewModel;
        // A missing resource string gives empty text rather than null.
        _welcomeText = Translations.ResourceManager.GetString(nameof(Translations.Welcome), CultureInfo.CurrentUICulture) ?? string.Empty;
        _logo = ByteArrayToImageSource.Convert(Icons.RalneRen_Logo_80x80);
    }
}

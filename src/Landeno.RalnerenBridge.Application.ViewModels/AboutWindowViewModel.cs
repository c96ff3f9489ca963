/*
 * Builds the about window's text and logo: the constructor fills a localized template with the
 * running assembly's informational version and the current UTC year, and the logo is made from
 * icon bytes.
 */
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using System.Globalization;
using System.Windows.Media;
using Landeno.RalnerenBridge.Application.Resources.Resources;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class AboutWindowViewModel : ObservableObject
{
    public AboutWindowViewModel(ILogger<AboutWindowViewModel> logger)
    {
        logger.MethodCalled();

        var assembly = Assembly.GetExecutingAssembly();
        var attribute = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
        // When the assembly has no informational version attribute, the version shows as an empty
        // string rather than null.
        var version = attribute?.InformationalVersion ?? string.Empty;

        // The template is looked up for the UI culture, while its values are formatted with the
        // current culture.
        InfoText = string.Format(CultureInfo.CurrentCulture, Translations.ResourceManager.GetString("AboutVersionCopyright", CultureInfo.CurrentUICulture)!, version, DateTime.UtcNow.Year);

        logger.MethodFinished();
    }

    [ObservableProperty] private string _infoText = string.Empty;

    [ObservableProperty]
    private ImageSource? _logo = ByteArrayToImageSource.Convert(Icons.RalneRen_Logo_80x80);
}

/*
 * Builds the footer line that shows the assembly's informational version and the remaining licence
 * days, exposing it and an info icon as observable properties for binding. The icon is decoded
 * from embedded bytes once, when the view model is created.
 */
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;

using Landeno.RalnerenBridge.Application.ViewModels.Extensions;

namespace Landeno.RalnerenBridge.Application.ViewModels;

public partial class InfoFooterViewModel(
    ILogger<InfoFooterViewModel> logger) : ObservableObject
{
    private ILogger<InfoFooterViewModel> _logger = logger;

    /// <summary>
    /// The generated LicenseActive property raises change notifications, so the placeholder shown
    /// here stays until UpdateProperties replaces it.
    /// </summary>
    [ObservableProperty]
    private string _licenseActive = "licenseActive";
    [ObservableProperty]
    private ImageSource _infoIcon = ByteArrayToImageSource.Convert(Icons.Info_grey);

    /// <summary>
    /// Each call reads the assembly version again and overwrites LicenseActive.
    /// </summary>
    public void UpdateProperties(int remainingDays)
    {
        _logger.MethodCalled();

        // Without an informational version attribute the version is empty, not null.
        var version = Assembly.GetExecutingAssembly()
                              .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?
                              .InformationalVersion ?? string.Empty;

        version = version.ToVersionWithoutRevision();
        // Argument 0 is the version and 1 the remaining days; a missing resource yields a blank
        // footer.
        LicenseActive = string.Format(CultureInfo.CurrentCulture, Translations.FooterExpiryPeriod ?? "", version, remainingDays);

        _logger.MethodFinished();
    }
}

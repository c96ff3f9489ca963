/*
 * Holds the state of the restart banner. The constructor loads a grey info icon. UpdateProperties
 * has to be called to set whether a restart is needed and to format the banner text with the
 * remaining days; until then the text stays null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Windows.Media;

namespace Landeno.RalnerenBridge.Application.ViewModels
{
    public partial class RestartRalnerenViewModel : ObservableObject
    {
        private readonly ILogger<RestartRalnerenViewModel> _logger;

        public RestartRalnerenViewModel(ILogger<RestartRalnerenViewModel> logger)
        {
            _logger = logger;
            // Assigns the backing field directly, so no change notification is raised during
            // construction.
            _restartRalnerenIcon = ByteArrayToImageSource.Convert(Icons.Info_grey)!;
        }

        public void UpdateProperties(int daysUntilExpiration, bool isRestartNecessary)
        {
            _logger.MethodCalled();

            IsRestartNecessary = isRestartNecessary;

            // The day count is formatted with the current culture. A null template is replaced
            // with an empty string, so the banner becomes empty instead of string.Format throwing.
            RestartRalnerenText = string.Format(
                CultureInfo.CurrentCulture,
                Translations.RestartRalnerenBanner ?? ""
                , daysUntilExpiration);

            _logger.MethodFinished();
        }

        [ObservableProperty]
        private bool _isRestartNecessary;

        [ObservableProperty]
        private ImageSource? _restartRalnerenIcon;

        [ObservableProperty]
        private string? _restartRalnerenText;
    }
}

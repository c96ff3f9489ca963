/*
 * Static startup helpers that authenticate through the proxy, decide whether the restart banner
 * and the remaining-time footer receive values, fill a tracking model with version, license and
 * user details before sending it, decode a PNG icon and map authentication error types to
 * translated text. The class keeps no state of its own; each method acts only on the objects
 * passed in. The bool results tell the caller whether a value was applied to the view model.
 */
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Application.ViewModels.Extensions;
using Landeno.RalnerenBridge.Infrastructure.Abstractions.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Application.Gui.Services;
using Resources = Landeno.RalnerenBridge.Application.Resources.Resources;

internal static class StartupServices
{
    internal static AuthenticationResult Authenticate(ProxyService proxy, ILogger logger)
    {
        // A fresh AuthenticationService is built around the proxy on each call, so no
        // authentication state is kept between calls.
        var authenticationService = new AuthenticationService(proxy);
        var authenticationResult = authenticationService.Authenticate(false);
        return authenticationResult;
    }

    internal static bool RestartRalnerenBannerInit(DateTime? ralnerenTokenValidTo, ILogger logger, RestartRalnerenViewModel restartRalnerenViewModel)
    {
        // Throws if ralnerenTokenValidTo is null, so callers must pass a value. Only the date parts
        // are compared, so a token valid to tomorrow 00:30 UTC gives 1 even if only minutes
        // remain.
        var remainingDays = (ralnerenTokenValidTo!.Value.Date - DateTime.UtcNow.Date).Days;
        // An expired token leaves the view model untouched and reports false; a token valid to
        // yesterday gives -1 here.
        if (remainingDays < 0) return false;

        // Show restart banner if remainingDays are between 0 and 5 (inclusive)
        if (remainingDays is >= 0 and <= 5) restartRalnerenViewModel.UpdateProperties(daysUntilExpiration: remainingDays, isRestartNecessary: true);
        // Values above 5 still return true but leave the banner as it was, e.g. a token with 10
        // days left.
        return true;
    }

    internal static bool PluginRemainingTimeInit(int remainingDays, ILogger logger, InfoFooterViewModel infoFooter)
    {
        // Zero is accepted and passed to the footer; only negative counts are rejected without
        // changing it.
        if (remainingDays < 0) return false;
        infoFooter.UpdateProperties(remainingDays: remainingDays);
        return true;
    }

    internal static void InitProductTracking(AuthenticationResult authenticationResult, string revitVersion, RalnerenBridgeForRevitTrackingModelV1 tracking, ILogger logger)
    {
        // If the attribute is absent, an empty string is handed to ToVersionWithoutRevision.
        var version = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? string.Empty;
        var productVersion = version.ToVersionWithoutRevision();

        tracking.RevitPluginVersion = productVersion;
        tracking.RevitVersion = revitVersion;
        tracking.RalnerenVersion = RalnerenInfoAccess.GetEvoVersion();

        // When IsTrial is null the license status is not assigned and keeps whatever value the
        // tracking model already holds.
        if (authenticationResult.IsTrial is not null) tracking.LicenseStatus = authenticationResult.IsTrial.Value ? RalnerenBridgeForRevitLicenseStatus.Trial : RalnerenBridgeForRevitLicenseStatus.Licensed;
        tracking.WindowsUserId = RalnerenInfoAccess.GetUserId();
        tracking.LdapUserId = RalnerenInfoAccess.GetLdapUserId();
        tracking.RalnerenInstanceId = RalnerenInfoAccess.GetInstanceId();
        tracking.OperatingSystem = OperatingSystemInfoAccess.GetUserOperatingSystem();
        // Tracking is attempted only after every field above has been set, so new fields must be
        // assigned before this call.
        tracking.TryTrack();
    }

    internal static BitmapFrame LoadIcon(byte[] image)
    {
        using var stream = new MemoryStream(image);
        stream.Position = 0;
        // OnLoad makes the decoder read all pixels now, which lets the using statement dispose the
        // stream once the first frame is returned.
        return new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
    }

    internal static string GetAuthenticationErrorMessage(AuthenticationErrorType errorType)
    {
        return errorType switch
        {
            AuthenticationErrorType.Unknown => Resources.Translations.UnknownAuthenticationError,
            AuthenticationErrorType.RalnerenTokenMissing => Resources.Translations.RalnerenTokenMissingAuthenticationError,
            AuthenticationErrorType.RevitTokenMissing => Resources.Translations.RevitTokenMissingAuthenticationError,
            AuthenticationErrorType.FingerprintMissing => Resources.Translations.FingerprintMissingAuthenticationError,
            AuthenticationErrorType.FingerprintMissmatch => Resources.Translations.FingerprintMissmatchAuthenticationError,
            _ => Resources.Translations.UnknownAuthenticationError
        };
    }
}

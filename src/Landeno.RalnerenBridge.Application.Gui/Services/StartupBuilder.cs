/*
 * Runs the startup checks in a fixed sequence: Create builds the instance, WithAuthentication and
 * WithRevitVersion store the authentication result and Revit version, and TryBuild reads them. The
 * four checks short-circuit, so the first failure stops the rest, and each failure shows its own
 * message box or dialog and logs the user id. A missing authentication result passes the
 * authentication check but fails the licence check, which keeps the later null-forgiving accesses
 * from running on null. Services and view models are resolved from the injected provider as each
 * check needs them.
 */
using System.Windows;
using Landeno.RalnerenBridge.Application.Gui.Views.Windows;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Infrastructure.Abstractions.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Application.Gui.Services;

/// <summary>
/// Startup gate: authenticate, then check licence, remaining time and RalneRen token, and only start
/// product tracking if all pass.
/// </summary>
internal sealed class StartupBuilder
{
    private readonly IServiceProvider _services;
    private readonly ILogger _logger;
    /// <summary>
    /// Null until WithAuthentication runs; all four checks read it.
    /// </summary>
    private AuthenticationResult? _authenticationResult;
    /// <summary>
    /// Null until WithRevitVersion runs; none of the checks looks at it.
    /// </summary>
    private string? _revitVersion;
    private readonly RalnerenBridgeForRevitTrackingModelV1 _tracking;

    /// <summary>
    /// Private, so instances come only through Create.
    /// </summary>
    private StartupBuilder(IServiceProvider services, ILogger logger, RalnerenBridgeForRevitTrackingModelV1 tracking)
    {
        _services = services;
        _logger = logger;
        _tracking = tracking;
    }

    internal static StartupBuilder Create(IServiceProvider services, ILogger logger, RalnerenBridgeForRevitTrackingModelV1 tracking)
    {
        logger.MethodCalled();
        StartupBuilder builder = new(services, logger, tracking);
        logger.MethodFinished();
        return builder;
    }

    internal StartupBuilder WithAuthentication()
    {
        _logger.MethodCalled();
        var proxyService = _services.GetRequiredService<ProxyService>();
        _authenticationResult = StartupServices.Authenticate(proxyService, _logger);
        _logger.MethodFinished();
        return this;
    }

    internal StartupBuilder WithRevitVersion(string revitVersion)
    {
        _logger.MethodCalled();
        _revitVersion = revitVersion;
        _logger.MethodFinished();
        return this;
    }

    internal bool TryBuild()
    {
        _logger.MethodCalled();
        // Order matters: the later checks dereference the result with !, and they are only reached
        // once ValidateLicense has passed.
        if (!ValidateAuthentication() || !ValidateLicense() || !ValidatePluginRemainingTime() || !ValidateRalnerenToken())
        {
            _logger.MethodFinished();
            return false;
        }

        // Only reached when every check passed; the null-forgiving Revit version assumes
        // WithRevitVersion was called.
        StartupServices.InitProductTracking(_authenticationResult!, _revitVersion!, _tracking, _logger);

        _logger.MethodFinished();
        return true;
    }

    #region METHODS

    private bool ValidateAuthentication()
    {
        _logger.MethodCalled();
        // No error type passes, and so does a null result, since ?. yields null; ValidateLicense
        // then rejects the null case.
        if(_authenticationResult?.ErrorType is null)
        {
            _logger.MethodFinished();
            return true;
        }

        // ErrorType is non-null here, so .Value is defined and selects the message shown.
        MessageBox.Show(StartupServices.GetAuthenticationErrorMessage(_authenticationResult.ErrorType.Value));
        _logger.AuthenticationFailed(RalnerenInfoAccess.GetUserId(), _authenticationResult.ErrorMessage ?? string.Empty);

        _logger.MethodFinished();
        return false;
    }

    private bool ValidateLicense()
    {
        _logger.MethodCalled();
        // Any IsTrial value, true or false, counts as usable; only null fails, including when
        // there is no result at all.
        if (_authenticationResult?.IsTrial is not null)
        {
            _logger.MethodFinished();
            return true;
        }

        MessageBox.Show(Translations.LicenseNotUsable);
        // Logs the result's error message, or an empty string when there is none or no result.
        _logger.LicenseValidationFailed(RalnerenInfoAccess.GetUserId(), _authenticationResult?.ErrorMessage ?? string.Empty);

        _logger.MethodFinished();
        return false;
    }

    private bool ValidatePluginRemainingTime()
    {
        _logger.MethodCalled();

        var infoFooterViewModel = _services.GetRequiredService<InfoFooterViewModel>();

        // Passes the remaining startup days together with the footer view model; a false return is
        // treated as expiry and blocks startup.
        if (!StartupServices.PluginRemainingTimeInit(_authenticationResult!.RemainingStartupDays, _logger, infoFooterViewModel))
        {
            MessageBox.Show(Translations.ContractExpiredWindow);
            _logger.LicenseValidationFailed(RalnerenInfoAccess.GetUserId(), "Plugin is expired");
            _logger.MethodFinished();
            return false;
        }

        _logger.MethodFinished();
        return true;
    }

    private bool ValidateRalnerenToken()
    {
        _logger.MethodCalled();

        var restartRalnerenViewModel = _services.GetRequiredService<RestartRalnerenViewModel>();

        // An invalid RalneRen token shows the login-expired dialog instead of a message box, and
        // blocks startup.
        if (!StartupServices.RestartRalnerenBannerInit(_authenticationResult!.RalnerenTokenValidTo, _logger, restartRalnerenViewModel))
        {
            // Resolves the same singleton view model that DialogService uses; ShowDialog blocks
            // until the user closes the window, after which startup is refused.
            var loginExpiredWindowViewModel = _services.GetRequiredService<LoginExpiredWindowViewModel>();
            LoginExpiredWindow loginExpiredWindow = new(loginExpiredWindowViewModel);
            loginExpiredWindow.ShowDialog();

            _logger.AuthenticationFailed(RalnerenInfoAccess.GetUserId(), "RalneRen token is invalid");
            _logger.MethodFinished();
            return false;
        }

        _logger.MethodFinished();
        return true;
    }
    #endregion
}

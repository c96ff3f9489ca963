/*
 * Builds the application's generic host. The proxy from ProxyRuntime is applied to the production
 * datahub configuration, which also carries the current bearer token, and that configuration then
 * feeds telemetry setup and the tracking model. Environment variables prefixed REVITPLUGIN_ are
 * added to configuration, the default logging providers are removed, and the proxy, HTTP client
 * factory, progress reporter, dialog service and view models are registered as singletons, one
 * instance per host.
 */
using Landeno.RalnerenBridge.Application.Abstractions;
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Application.ViewModels.Services;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using OpenTelemetry.Metrics;
using OpenTelemetry.Trace;
using System.Net;
using Application = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.Application;

namespace Landeno.RalnerenBridge.Application.Gui.Services;

internal static class HostConfiguration
{
    internal static IHost ConfigureHost()
    {
        var builder = Host.CreateApplicationBuilder();
        
        var proxyService = ProxyRuntime.Service;
        
        // AuthenticationService.BearerToken is read at this point, when the host is built.
        var datahubConfig = ConfigurationProvider.GetProductionConfiguration(AuthenticationService.BearerToken);

        // Only a WebProxy with an address is applied; any other proxy type, or a WebProxy without
        // an address, leaves the configuration's proxy as created.
        if (proxyService.Proxy is WebProxy webProxy && webProxy.Address is not null)
        {
            datahubConfig.Proxy = webProxy;
        }

        //this is for the plugin because we are host independent and want to get the our environment variables
        builder.Configuration.AddEnvironmentVariables("REVITPLUGIN_");

        builder.Logging.ClearProviders();
        builder.SetupDatahubTelemetry(datahubConfig, providerBuilder => providerBuilder.AddHttpClientInstrumentation(), providerBuilder => providerBuilder.AddHttpClientInstrumentation());
        
        // Registers the same proxy instance used above, so later resolutions share it with the
        // datahub configuration.
        builder.Services.AddSingleton(proxyService);

        // Runs on first resolution and captures datahubConfig; GetRequiredService throws if the
        // health check or logger factory is not registered.
        builder.Services.AddSingleton(serviceProvider =>
        {
            return new RalnerenBridgeForRevitTrackingModelV1(serviceProvider.GetRequiredService<OtelCollectorHealthCheck>(),
                serviceProvider.GetRequiredService<ILoggerFactory>(),
                datahubConfig);
        });

        builder.Services.AddHttpClient();

        // Must stay ImportProgress, because DialogService.ShowImportProgress casts the resolved
        // IProgress back to that type.
        builder.Services.AddSingleton<IProgress<ProgressEvent>, ImportProgress>();
        builder.Services.AddSingleton<IDialogService, DialogService>();

        builder.Services.AddSingleton<ShellViewModel>();
        builder.Services.AddSingleton<IfcTreeViewModel>();
        builder.Services.AddSingleton<WelcomeViewModel>();
        builder.Services.AddSingleton<Tm32TableViewModel>();
        builder.Services.AddSingleton<ImportViewModel>();
        builder.Services.AddSingleton<InfoFooterViewModel>();
        builder.Services.AddSingleton<RestartRalnerenViewModel>();
        builder.Services.AddSingleton<AboutWindowViewModel>();
        builder.Services.AddSingleton<LoginExpiredWindowViewModel>();
        builder.Services.AddSingleton<ContractExpiredWindowViewModel>();

        return builder.Build();
    }
}

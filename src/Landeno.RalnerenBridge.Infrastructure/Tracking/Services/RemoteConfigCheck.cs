/*
 * Fetches a per-instance override of the telemetry configuration, blocking until the answer
 * arrives or two seconds pass. The instance id is base64url-encoded into the request path under
 * the application name. A non-empty success body is deserialized case-insensitively, with enums
 * read from their names. Any other outcome or exception returns null.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

internal static class RemoteConfigCheck
{
    internal static DatahubTelemetryConfigurationOverride? GetRemoteConfigOrDefault(DatahubTelemetryConfiguration configuration)
    {
        try
        {
            using var socketsHandler = new SocketsHttpHandler
            {
                Proxy = configuration.Proxy,
                UseProxy = configuration.Proxy != null,
                PooledConnectionLifetime = TimeSpan.FromMinutes(5)
            };
            // disposeHandler is false because the handler has its own using declaration and is
            // disposed after the client.
            using var httpClient = new HttpClient(socketsHandler, disposeHandler: false)
            {
                Timeout = TimeSpan.FromSeconds(2)
            };

            // Base64url without padding keeps the id path-safe: '+' and '/' become '-' and '_', so
            // id "ab" encodes to "YWI=" and then "YWI".
            var encodedServiceInstanceId = Convert.ToBase64String(Encoding.UTF8.GetBytes(configuration.ServiceInstanceId))
                .Replace('+', '-').Replace('/', '_').TrimEnd('=');
            var requestUri = $"v1/RemoteConfig/{configuration.Application}/{encodedServiceInstanceId}";

            // .Result blocks the calling thread; a request error or timeout arrives wrapped in an
            // AggregateException, which the catch below logs.
            var response = httpClient.GetAsync(new Uri(configuration.RemoteConfigEndpoint, requestUri)).Result;
            if (response.IsSuccessStatusCode)
            {
                var jsonString = response.Content.ReadAsStringAsync().Result;
                if (!string.IsNullOrWhiteSpace(jsonString))
                {
                    var configurationRemote = JsonSerializer.Deserialize<DatahubTelemetryConfigurationOverride>(jsonString, CreateSerializerOptions());
                    Console.WriteLine($"{DateTime.UtcNow}: Remote config found for id {configuration.ServiceInstanceId}");
                    return configurationRemote;
                }
                Console.WriteLine($"{DateTime.UtcNow}: Remote config empty for id {configuration.ServiceInstanceId}");
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                Console.WriteLine($"{DateTime.UtcNow}: Remote config not found for id {configuration.ServiceInstanceId}");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"{DateTime.UtcNow}: Error fetching remote config. {ex.Message}");
        }
        return null;
    }

    private static JsonSerializerOptions CreateSerializerOptions()
    {
        return new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };
    }
}

// Stands in for the licence service behind the 005 client's v1 and v2 License modules: contracts,
// activation jobs, licence keys, the DxPro trial, the Revit plugin licence, the browser-token
// contract/activation/licence-request/deactivation routes and the non-partner import status.
// It grants nothing, ever, and no setting, header or account changes that: after the token (401)
// and argument (400) checks every contract, key, trial, licence request and deactivation route
// answers 403; an activation is accepted as a job that reports InProgress once and then ends with
// NoActivationsAvailable; non-partner import is reported switched off.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;
using WelnoFen.Client.Abstract.v1.Modules.License;
using WelnoFen.Data.Domain.Modules.Contract;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal static class LicenseRoutes
{
    private const string Refusal = "Refused: this backend stand-in grants no licence, contract, key or trial.";

    private sealed class ActivationJob(Account owner)
    {
        public Account Owner { get; } = owner;
        public int Polls;
    }

    public static void MapLicences(this WebApplication app, Accounts accounts)
    {
        var jobs = new ConcurrentDictionary<string, ActivationJob>();

        IResult Refuse(string? token, bool argumentsValid) =>
            accounts.ByToken(token) is null ? Fail(401, Accounts.UnknownToken)
            : !argumentsValid ? Fail(400, "Missing or malformed arguments.")
            : Fail(403, Refusal);

        IResult StartJob(Account? owner, string? invalid)
        {
            if (owner is null)
                return Fail(401, Accounts.UnknownToken);
            if (invalid is not null)
                return Fail(400, invalid);
            var id = Guid.NewGuid().ToString("N");
            jobs[id] = new ActivationJob(owner);
            return Json(id);
        }

        IResult PollJob(string id, string? token)
        {
            var account = accounts.ByToken(token);
            if (account is null)
                return Fail(401, Accounts.UnknownToken);
            if (!jobs.TryGetValue(id, out var job) || job.Owner != account)
                return Fail(404, $"No activation '{id}'.");
            var state = Interlocked.Increment(ref job.Polls) == 1 ? ContractActivationState.InProgress : ContractActivationState.NoActivationsAvailable;
            return Json(state.ToString());
        }

        async Task<IResult> StartJobFromBody(HttpRequest request)
        {
            var activation = await ReadAsync<ContractActivation>(request);
            if (activation is null)
                return Fail(400, "No contract activation in the body.");
            string? invalid = null;
            try
            {
                activation.ThrowIfInvalid();
            }
            catch (ArgumentException e)
            {
                invalid = e.Message;
            }
            return StartJob(accounts.ByToken(activation.Token), invalid);
        }

        // The first of the named string members that the JSON body lacks or leaves blank.
        static async Task<string?> MissingAsync(HttpRequest request, params string[] names)
        {
            var body = await ReadAsync<JsonObject>(request);
            return names.FirstOrDefault(name =>
                body?[name] is not JsonValue value || !value.TryGetValue<string>(out var text) || string.IsNullOrWhiteSpace(text));
        }

        async Task<IResult> RefuseBody(HttpRequest request, string? token, params string[] required) =>
            Refuse(token, await MissingAsync(request, required) is null);

        IResult NonPartnerImportStatus(string version) => Version.TryParse(version, out _)
            ? Json(new NonPartnerImportStatusResponse { IsServersideDisabled = true })
            : Fail(400, $"'{version}' is no version.");

        // v1: token in the query; fingerprints in the client's URL-safe Base64.
        app.MapGet("/v1/License/Contracts", (string? token, string? fingerPrint) => Refuse(token, IsClientBase64(fingerPrint)));
        app.MapPost("/v1/License/ActivateContractJob", StartJobFromBody);
        app.MapGet("/v1/License/ActivateContractJob/{jobId}", (string jobId, string? token) => PollJob(jobId, token));
        app.MapGet("/v1/License/LicenseKeys/{fingerprint}", (string fingerprint, string? token) => Refuse(token, IsClientBase64(fingerprint)));
        app.MapGet("/v1/License/NonPartnerImportStatus/{version}", NonPartnerImportStatus);

        // v2: token in the DosUserAuthToken header, except where said.
        const string header = Accounts.TokenHeader;
        app.MapGet("/v2/License/Contracts/DxProTrialStatus", ([FromHeader(Name = header)] string? token, string? fingerprint) =>
            Refuse(token, !string.IsNullOrWhiteSpace(fingerprint)));
        app.MapPost("/v2/License/Contracts/DxProTrial", ([FromHeader(Name = header)] string? token, int lcid) => Refuse(token, true));
        app.MapGet("/v2/License/Contracts", ([FromHeader(Name = header)] string? token, string? fingerPrint) => Refuse(token, IsClientBase64(fingerPrint)));
        // The token travels in the body here.
        app.MapPost("/v2/License/ActivateContractJob", StartJobFromBody);
        app.MapGet("/v2/License/ActivateContractJob/{jobId}", (string jobId, [FromHeader(Name = header)] string? token) => PollJob(jobId, token));
        app.MapGet("/v2/License/LicenseKeys/{fingerprint}", (string fingerprint, [FromHeader(Name = header)] string? token) =>
            Refuse(token, IsClientBase64(fingerprint)));
        app.MapGet("/v2/License/NonPartnerImportStatus/{version}", NonPartnerImportStatus);
        app.MapGet("/v2/License/RevitPlugin", ([FromHeader(Name = "RevitUserAuthToken")] string? token, [FromHeader(Name = "RevitFingerprint")] string? fingerprint) =>
            Refuse(token, !string.IsNullOrWhiteSpace(fingerprint)));

        app.MapPost("/v2/License/Activations", async (HttpRequest request, [FromHeader(Name = header)] string? token) =>
            StartJob(accounts.ByToken(token), await MissingAsync(request, "contractId", "contractVersion", "fingerprint") is { } missing
                ? $"'{missing}' is missing." : null));
        app.MapGet("/v2/License/Activations/{activationId}", (string activationId, [FromHeader(Name = header)] string? token) => PollJob(activationId, token));
        app.MapPost("/v2/License/LicenseRequests", (HttpRequest request, [FromHeader(Name = header)] string? token) =>
            RefuseBody(request, token, "productId", "contractId"));
        app.MapPost("/v2/License/Deactivations", (HttpRequest request, [FromHeader(Name = header)] string? token) =>
            RefuseBody(request, token, "fingerprint", "productId"));
        app.MapPost("/v2/License/Deactivations/{activationId}", (string activationId, HttpRequest request, [FromHeader(Name = header)] string? token) =>
            RefuseBody(request, token, "revocationProof"));
        app.MapDelete("/v2/License/Deactivations/{activationId}", (string activationId, [FromHeader(Name = header)] string? token) => Refuse(token, true));
    }
}

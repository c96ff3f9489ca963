/*
 * Talks to the v2 License endpoints through the facade's shared Client: each call builds a
 * RestRequest, executes it, lets an extension such as ThrowOnFaulted turn a failed response into
 * an exception, and returns the deserialized Data. Several public methods check their string
 * arguments synchronously and hand off to a private async part, so bad arguments throw at the call
 * rather than in the returned task. Creating a DxPro trial and activating a contract take two
 * steps: a POST starts the work, then the module polls, waiting PollingCheckInterval between
 * status requests, until a final state arrives or PollingTimeout elapses. The waits and requests
 * all observe the caller's token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.Exceptions;
using WelnoFen.Client.Abstract.v2.Modules.License;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.Contract;
using Landeno.LicensingService.Abstract;
using RestSharp;

namespace WelnoFen.Client.Rest.v2.Modules.License;

public class LicenseModule(SharpClientFacade sharpClientFacade) : ILicenseModule
{
    /// <summary>
    /// Shared by the trial loop and both activation loops, and each loop starts counting only after
    /// its starting POST has answered.
    /// </summary>
    public TimeSpan PollingTimeout { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// The pause after each status answer that is not final; with the defaults, a loop makes
    /// roughly sixty status requests at most.
    /// </summary>
    public TimeSpan PollingCheckInterval { get; set; } = TimeSpan.FromSeconds(5);

    public Task<DxProTrialStatus> GetDxProTrialStatusAsync(string token, string fingerPrint, CancellationToken ct = default)
    {
        // Checked before the async part starts, so a blank argument throws ArgumentException from
        // this call itself rather than faulting the task.
        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentException("Token must not be null or empty", nameof(token));

        if (string.IsNullOrWhiteSpace(fingerPrint))
            throw new ArgumentException("Fingerprint must not be null or empty", nameof(fingerPrint));

        return GetDxProTrialStatusInternalAsync(token, fingerPrint, ct);
    }

    /// <summary>
    /// Sends the fingerprint unchanged under the fingerprint query key, whereas the contract and
    /// license-key requests send it Base64 encoded.
    /// </summary>
    private async Task<DxProTrialStatus> GetDxProTrialStatusInternalAsync(string token, string fingerPrint, CancellationToken ct)
    {
        // Create request
        var request = new RestRequest("v2/License/Contracts/DxProTrialStatus")
            .AddQueryParameter("fingerprint", fingerPrint)
            .AddHeader("DosUserAuthToken", token);

        // Get response
        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<DxProTrialStatus>(request, ct)
            .ConfigureAwait(false);

        // Throws for a failed response, so Data is read only from a response that passed this
        // check.
        response.ThrowOnFaulted();

        // Return and done
        return response.Data!;
    }

    /// <inheritdoc />
    public Task<ContractInfo> CreateDxProTrialAsync(string token, int lcid, string fingerPrint, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentException("Token must not be null or empty", nameof(token));

        // fingerPrint isn't checked here; a blank value first reaches GetContractsAsync after the
        // trial contract has been POSTed, and the ArgumentException raised there then faults the
        // returned task.
        return CreateDxProTrialInternalAsync(token, lcid, fingerPrint, ct);
    }

    private async Task<ContractInfo> CreateDxProTrialInternalAsync(string token, int lcid, string fingerPrint, CancellationToken ct)
    {
        // Create trial contract
        var createdContract = await CreateDxProTrialContractAsync(token, lcid, ct)
            .ConfigureAwait(false);

        // Start polling for contract creation state
        var timeoutTask = Task.Delay(PollingTimeout, ct);
        // Each pass fetches every contract for the fingerprint and lcid and looks for the new
        // ContractId with an ordinal match; only a DeviceStatus of AlreadyActivated ends the loop
        // early.
        while (!timeoutTask.IsCompleted)
        {
            // Get all available contracts
            var availableContracts = await GetContractsAsync(token, fingerPrint, lcid, ct).ConfigureAwait(false);

            // Get current contract from list of all available contracts
            var currentContract = availableContracts.FirstOrDefault(e => string.Equals(e.ContractId, createdContract.ContractId, StringComparison.Ordinal));

            // If we found our contract in the list of all contracts, and its device status is active
            // => Contract creation was successful, go ahead and return the contract
            if (currentContract?.DeviceStatus is DeviceStatus.AlreadyActivated)
                return currentContract;

            // Still waiting for contract creation, poll again after check interval; while we wait, we can observe the request ct and everything's good
            await Task.Delay(PollingCheckInterval, ct).ConfigureAwait(false);
        }

        // Fallback for no response after timeout => Simply return placeholder.
        return createdContract;
    }

    /// <summary>
    /// The lcid is formatted with the invariant culture, so the query value doesn't depend on the
    /// current culture.
    /// </summary>
    private async Task<ContractInfo> CreateDxProTrialContractAsync(string token, int lcid, CancellationToken ct)
    {
        // Create request
        var request = new RestRequest("v2/License/Contracts/DxProTrial")
            .AddHeader("DosUserAuthToken", token)
            .AddQueryParameter("lcid", lcid.ToString(CultureInfo.InvariantCulture));

        // Get response
        var response = await sharpClientFacade.Client
            .ExecutePostAsync<ContractInfo>(request, ct)
            .ConfigureAwait(false);

        // Throws before polling starts, so a failed POST never leads to a contract-list request.
        response.ThrowOnFaulted();

        // Return and done
        return response.Data!;
    }

    public Task<IEnumerable<ContractInfo>> GetContractsAsync(string token, string fingerPrint, int lcid, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentException("Token must not be null or empty", nameof(token));

        if (string.IsNullOrWhiteSpace(fingerPrint))
            throw new ArgumentException("Fingerprint must not be null or empty", nameof(fingerPrint));

        return GetContractsInternalAsync(token, fingerPrint, lcid, ct);
    }

    private async Task<IEnumerable<ContractInfo>> GetContractsInternalAsync(string token, string fingerPrint, int lcid, CancellationToken ct)
    {
        // The contract list gets the fingerprint in the form Base64Converter produces, together
        // with the lcid in invariant format.
        var base64EncodedFingerPrint = Base64Converter.Base64Encode(fingerPrint);

        // Create request
        var request = new RestRequest("v2/License/Contracts")
            .AddHeader("DosUserAuthToken", token)
            .AddQueryParameter("lcid", lcid.ToString(CultureInfo.InvariantCulture))
            .AddQueryParameter("fingerPrint", base64EncodedFingerPrint);

        // Get response
        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<IEnumerable<ContractInfo>>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        return response.Data!;
    }

    /// <inheritdoc />
    public async Task<ContractActivationState> ActivateContractAsync(ContractActivation contractActivation, CancellationToken ct = default)
    {
        // Invalid input throws before any request is sent.
        contractActivation.ThrowIfInvalid();

        // The POST answer serves as the job id, and the activation's Token is sent as the header
        // on every status request that follows.
        var jobId = await InitContractActivationJob(contractActivation, ct).ConfigureAwait(false);
        return await PollForContractActivationState(jobId, contractActivation.Token, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// The whole ContractActivation goes out as the JSON body with no auth header, and the answer
    /// body is read as a string job id.
    /// </summary>
    private async Task<string> InitContractActivationJob(ContractActivation contractActivation, CancellationToken ct)
    {
        // Create request
        var request = new RestRequest("/v2/License/ActivateContractJob", Method.Post)
            .AddJsonBody(contractActivation);

        // Get response
        var response = await sharpClientFacade.Client
            .ExecutePostAsync<string>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        // Return content
        return response.Data!;
    }

    private async Task<ContractActivationState> PollForContractActivationState(string jobId, string token, CancellationToken ct)
    {
        // Poll GetContractActivationState until PollingTimeout has elapsed or if PollingToken is cancelled.
        var timeoutTask = Task.Delay(PollingTimeout, ct);
        // Starting at InProgress covers a loop that never runs: with a PollingTimeout of zero, the
        // delay is already complete, no status request is made, and InProgress is returned.
        ContractActivationState requiredState = ContractActivationState.InProgress;
        // The timeout is checked before each request, so one status call may still run after the
        // timeout has elapsed; any state other than InProgress ends polling at once.
        while (!timeoutTask.IsCompleted && (requiredState = await GetContractActivationState(jobId, token, ct).ConfigureAwait(false)) is ContractActivationState.InProgress)
            await Task.Delay(PollingCheckInterval, ct).ConfigureAwait(false);

        // If we are here we either have the required state set => the creation is done or the operation ended with another state.
        // Or we have an in-progress state at the end meaning the operation simply timed out, because the state never changed.
        // To differentiate this, we simply return the state the operation is in, which might be in progress here.
        return requiredState;
    }

    /// <summary>
    /// Reads one status of the job, and PollForContractActivationState calls it once per pass.
    /// </summary>
    private async Task<ContractActivationState> GetContractActivationState(string jobId, string token, CancellationToken ct)
    {
        // Create and execute request
        var request = new RestRequest("/v2/License/ActivateContractJob/" + jobId)
            .AddHeader("DosUserAuthToken", token);

        // Get response
        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<string>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        // Return parsed result
        return response.ParseEnum<ContractActivationState>();
    }

    public Task<IEnumerable<string>> GetLicensesAsync(string token, string fingerprint, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentException("Token must not be null or empty", nameof(token));

        if (string.IsNullOrWhiteSpace(fingerprint))
            throw new ArgumentException("Fingerprint must not be null or empty", nameof(fingerprint));

        return GetLicensesInternalAsync(token, fingerprint, ct);
    }

    private async Task<IEnumerable<string>> GetLicensesInternalAsync(string token, string fingerprint, CancellationToken ct)
    {
        // Here the encoded fingerprint becomes a path segment, not a query value.
        var base64EncodedFingerPrint = Base64Converter.Base64Encode(fingerprint);

        // Create request
        var request = new RestRequest("v2/License/LicenseKeys/" + base64EncodedFingerPrint)
            .AddHeader("DosUserAuthToken", token);

        // Get response
        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<IEnumerable<string>>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        return response.Data!;
    }

    /// <inheritdoc />
    public Task<DeactivationInfo> BeginDeactivateProductAsync(string fingerprint, string productId, CancellationToken ct = default)
    {
        // This overload and the next two take no browser token and always throw
        // NotSupportedException; the browser-token overloads further down send the actual
        // requests.
        throw new NotSupportedException();
    }

    /// <inheritdoc />
    public Task EndDeactivateProductAsync(string activationId, string revocationProof, CancellationToken ct = default)
    {
        throw new NotSupportedException();
    }

    public Task RejectRevocationAsync(string activationId, CancellationToken ct = default)
    {
        throw new NotSupportedException();
    }

    /// <inheritdoc />
    public async Task<NonPartnerImportStatusResponse> GetNonPartnerImportStatusAsync(Version version, CancellationToken ct = default)
    {
        // Create request
        var request = new RestRequest($"/v2/License/NonPartnerImportStatus/{version}");

        // Get response
        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<NonPartnerImportStatusResponse>(request, ct)
            .ConfigureAwait(false);

        // The request above has no argument checks and no auth header, and the version enters the
        // path through Version.ToString, so new Version(1, 2, 3) gives 1.2.3.
        response.ThrowOnFaulted();

        return response.Data!;
    }

    public async Task<string> GetRevitPluginLicenseAsync(string token, string fingerprint, CancellationToken ct = default)
    {
        // Uses its own two headers instead of DosUserAuthToken, and neither argument is checked
        // before sending.
        var request = new RestRequest("/v2/License/RevitPlugin")
            .AddHeader("RevitUserAuthToken", token)
            .AddHeader("RevitFingerprint", fingerprint);

        var response = await sharpClientFacade.Client.ExecuteGetAsync<string>(request, ct).ConfigureAwait(false);

        response.ThrowOnFaulted();

        // A successful response with an empty or whitespace body still counts as a failure, so a
        // returned license is never blank.
        if (string.IsNullOrWhiteSpace(response.Data))
        {
            throw new UnsuccessfulRequestException("Request did not return a token.");
        }

        return response.Data;
    }

    /// <inheritdoc />
    public Task<IEnumerable<ContractInfo>> GetContractsAsync(string browserToken, string fingerPrint, string browserLocale, string installerLocale, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(browserToken))
            throw new ArgumentException("Token must not be null or empty", nameof(browserToken));

        if (string.IsNullOrWhiteSpace(fingerPrint))
            throw new ArgumentException("Fingerprint must not be null or empty", nameof(fingerPrint));

        // Same checks as the lcid overload; browserLocale and installerLocale are passed on
        // without checks.
        return GetContractsInternalAsync(browserToken, fingerPrint, browserLocale, installerLocale, ct);
    }

    private async Task<IEnumerable<ContractInfo>> GetContractsInternalAsync(string browserToken, string fingerPrint, string browserLocale, string installerLocale, CancellationToken ct)
    {
        // Create request; the fingerprint goes Base64 encoded, as for the lcid overload
        var request = new RestRequest("v2/License/Contracts")
            .AddHeader("DosUserAuthToken", browserToken)
            .AddQueryParameter("fingerPrint", Base64Converter.Base64Encode(fingerPrint))
            .AddQueryParameter("browserLocale", browserLocale)
            .AddQueryParameter("installerLocale", installerLocale);

        // Get response
        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<IEnumerable<ContractInfo>>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        return response.Data!;
    }

    /// <inheritdoc />
    public async Task<ContractActivationState> ActivateContractAsync(string browserToken, string contractId, string contractVersion, string fingerprint, CancellationToken ct = default)
    {
        // Start the activation; the backend answers with the activation id
        var request = new RestRequest("v2/License/Activations", Method.Post)
            .AddHeader("DosUserAuthToken", browserToken)
            .AddJsonBody(new { contractId, contractVersion, fingerprint });

        // The answer body is taken as the activation id and passed to each status check in the
        // loop below.
        var response = await sharpClientFacade.Client
            .ExecutePostAsync<string>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        // Poll the activation until it leaves InProgress or PollingTimeout has elapsed, as the job-based overload does.
        var timeoutTask = Task.Delay(PollingTimeout, ct);
        // Null stands for an empty status answer and keeps the loop polling, just as InProgress
        // does.
        ContractActivationState? state = null;
        while (!timeoutTask.IsCompleted && (state = await CheckPendingActivationAsync(browserToken, response.Data!, ct).ConfigureAwait(false)) is null or ContractActivationState.InProgress)
            await Task.Delay(PollingCheckInterval, ct).ConfigureAwait(false);

        // A loop that never ran, or ended on an empty answer, reports InProgress, so a timeout
        // reads the same as an activation still running.
        return state ?? ContractActivationState.InProgress;
    }

    /// <inheritdoc />
    public async Task<ContractActivationState?> CheckPendingActivationAsync(string browserToken, string activationId, CancellationToken ct = default)
    {
        // One status read with no polling, which ActivateContractAsync calls once per pass.
        var request = new RestRequest("v2/License/Activations/" + activationId)
            .AddHeader("DosUserAuthToken", browserToken);

        var response = await sharpClientFacade.Client
            .ExecuteGetAsync<string>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        return ToActivationState(response);
    }

    /// <inheritdoc />
    public async Task<LicenseRequestResult> RequestLicenseAsync(string browserToken, string productId, string contractId, CancellationToken ct = default)
    {
        // The anonymous body is written with the facade's serializer options, so the JSON carries
        // productId and contractId.
        var request = new RestRequest("v2/License/LicenseRequests", Method.Post)
            .AddHeader("DosUserAuthToken", browserToken)
            .AddJsonBody(new { productId, contractId });

        var response = await sharpClientFacade.Client
            .ExecutePostAsync<LicenseRequestResult>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        return response.Data!;
    }

    /// <inheritdoc />
    public async Task<DeactivationInfo?> BeginDeactivateProductAsync(string browserToken, string fingerprint, string productId, CancellationToken ct = default)
    {
        var request = new RestRequest("v2/License/Deactivations", Method.Post)
            .AddHeader("DosUserAuthToken", browserToken)
            .AddJsonBody(new { fingerprint, productId });

        var response = await sharpClientFacade.Client
            .ExecutePostAsync<DeactivationInfo>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        // An empty answer means there is nothing to deactivate
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<ContractActivationState?> EndDeactivateProductAsync(string browserToken, string activationId, string revocationProof, CancellationToken ct = default)
    {
        // The activation id picks the pending deactivation in the path; a POST completes it with
        // the revocation proof, while RejectRevocationAsync sends DELETE to the same path.
        var request = new RestRequest("v2/License/Deactivations/" + activationId, Method.Post)
            .AddHeader("DosUserAuthToken", browserToken)
            .AddJsonBody(new { revocationProof });

        var response = await sharpClientFacade.Client
            .ExecutePostAsync<string>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        // As with pending activations, an empty answer yields null.
        return ToActivationState(response);
    }

    /// <inheritdoc />
    public async Task<bool> RejectRevocationAsync(string browserToken, string activationId, CancellationToken ct = default)
    {
        var request = new RestRequest("v2/License/Deactivations/" + activationId, Method.Delete)
            .AddHeader("DosUserAuthToken", browserToken);

        var response = await sharpClientFacade.Client
            .ExecuteAsync(request, ct)
            .ConfigureAwait(false);

        // Only an unauthorized answer throws here; any other failure comes back as false.
        response.ThrowOnUnauthorized();

        // Whether the backend accepted the rejection
        return response.IsSuccessful;
    }

    // An empty answer carries no state
    private static ContractActivationState? ToActivationState(RestResponse<string> response) =>
        string.IsNullOrEmpty(response.Data) ? null : response.ParseEnum<ContractActivationState>();
}

/*
 * Calls the License endpoints of the REST API through the shared RestSharp client held by
 * SharpClientFacade. Contract and license-key lookups check their token and fingerprint,
 * Base64-encode the fingerprint, send it with the token, and return the deserialized body.
 * Contract activation takes two steps: a POST starts a server-side job and returns its id, then
 * that job is polled with the same token until it leaves InProgress or PollingTimeout runs out.
 * Every request goes through ThrowOnFaulted before its data is used, and the deactivation and
 * revocation members throw NotSupportedException.
 */
using WelnoFen.Client.Abstract.v1.Modules.License;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.Contract;
using RestSharp;
using System.Globalization;

namespace WelnoFen.Client.Rest.v1.Modules.License
{
	public class LicenseModule : ILicenseModule
	{
		private readonly SharpClientFacade _sharpClientFacade;

		/// <summary>
		/// Upper bound on how long PollForContractActivationState keeps asking for the job state.
		/// It is a settable property, so a change takes effect on the next activation.
		/// </summary>
		public TimeSpan PollingTimeout { get; set; } = TimeSpan.FromMinutes(2);
		/// <summary>
		/// Wait between two job-state requests. With the defaults, a check runs about every 5
		/// seconds plus request time, which gives roughly two dozen checks within the two-minute
		/// timeout.
		/// </summary>
		public TimeSpan PollingCheckInterval { get; set; } = TimeSpan.FromSeconds(5);

		public LicenseModule(SharpClientFacade sharpClientFacade)
		{
			_sharpClientFacade = sharpClientFacade;
		}

		/// <summary>
		/// Not async, so an invalid argument throws ArgumentException straight to the caller
		/// instead of inside the returned task. Whitespace-only values count as empty.
		/// </summary>
		public Task<IEnumerable<ContractInfo>> GetContractsAsync(string token, string fingerPrint, int lcid, CancellationToken ct = default)
		{
			if (string.IsNullOrWhiteSpace(token))
			{
				throw new ArgumentException("Token must not be null or empty", nameof(token));
			}

			if (string.IsNullOrWhiteSpace(fingerPrint))
			{
				throw new ArgumentException("Fingerprint must not be null or empty", nameof(fingerPrint));
			}

			return GetContractsInternalAsync(token, fingerPrint, lcid, ct);
		}

		private async Task<IEnumerable<ContractInfo>> GetContractsInternalAsync(string token, string fingerPrint, int lcid, CancellationToken ct)
		{
			var encodedFingerprint = Base64Converter.Base64Encode(fingerPrint, true);

			var request = new RestRequest("v1/License/Contracts");
			request.AddQueryParameter(nameof(token), token);
			// Invariant formatting keeps the lcid as plain ASCII digits whatever the current
			// culture; 1031 is sent as "1031".
			request.AddQueryParameter(nameof(lcid), lcid.ToString(NumberFormatInfo.InvariantInfo));
			request.AddQueryParameter(nameof(fingerPrint), encodedFingerprint);

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<IEnumerable<ContractInfo>>(request, ct).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		/// <summary>
		/// ThrowIfInvalid runs before any request is made, so an invalid activation never starts a
		/// server job.
		/// </summary>
		public async Task<ContractActivationState> ActivateContractAsync(ContractActivation contractActivation, CancellationToken ct = default)
		{
			contractActivation.ThrowIfInvalid();

			var jobId = await InitContractActivationJob(contractActivation, ct).ConfigureAwait(false);
			// The job id from the POST and the activation's token both identify the job in each
			// state request.
			return await PollForContractActivationState(jobId, contractActivation.Token, ct).ConfigureAwait(false);
		}

		private async Task<string> InitContractActivationJob(ContractActivation contractActivation, CancellationToken ct)
		{
			var request = new RestRequest("/v1/License/ActivateContractJob", Method.Post);
			request.AddJsonBody(contractActivation);

			var response = await _sharpClientFacade.Client.ExecutePostAsync<string>(request, ct).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		private async Task<ContractActivationState> PollForContractActivationState(string jobId, string token, CancellationToken ct)
		{
			// The timeout is a Task.Delay observed through IsCompleted, not awaited. Cancelling ct
			// also completes it, and that ends the loop.
			var timeoutTask = Task.Delay(PollingTimeout, ct);

			// Starts as InProgress, so InProgress is returned only if no state could be read or
			// the job was still running at timeout.
			var requiredState = ContractActivationState.InProgress;

			// A state is fetched only while the timeout is still running; on timeout the last
			// state read is returned, which may be InProgress.
			while (!timeoutTask.IsCompleted && (requiredState = await GetContractActivationState(jobId, token, ct).ConfigureAwait(false)) == ContractActivationState.InProgress)
			{
				// This wait also honours ct, so a cancellation while waiting throws
				// TaskCanceledException instead of returning a state.
				await Task.Delay(PollingCheckInterval, ct).ConfigureAwait(false);
			}

			return requiredState;
		}

		private async Task<ContractActivationState> GetContractActivationState(string jobId, string token, CancellationToken ct)
		{
			var request = new RestRequest("/v1/License/ActivateContractJob/" + jobId);
			request.AddQueryParameter(nameof(token), token);

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<string>(request, ct).ConfigureAwait(false);
			response.ThrowOnFaulted();

			// The response body is a string that ParseEnum turns into a ContractActivationState.
			return response.ParseEnum<ContractActivationState>();
		}

		public Task<IEnumerable<string>> GetLicensesAsync(string token, string fingerprint, CancellationToken ct = default)
		{
			if (string.IsNullOrWhiteSpace(token))
			{
				throw new ArgumentException("Token must not be null or empty", nameof(token));
			}

			if (string.IsNullOrWhiteSpace(fingerprint))
			{
				throw new ArgumentException("Fingerprint must not be null or empty", nameof(fingerprint));
			}

			return GetLicensesInternalAsync(token, fingerprint, ct);
		}

		private async Task<IEnumerable<string>> GetLicensesInternalAsync(string token, string fingerprint, CancellationToken ct)
		{
			var encodedFingerprint = Base64Converter.Base64Encode(fingerprint, true);

			// Here the encoded fingerprint is a path segment, while GetContractsAsync sends it as
			// a query parameter.
			var request = new RestRequest("v1/License/LicenseKeys/" + encodedFingerprint);
			request.AddQueryParameter(nameof(token), token);

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<IEnumerable<string>>(request, ct).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		/// <summary>
		/// Throws NotSupportedException on every call, as do the two members after it.
		/// </summary>
		public Task<DeactivationInfo> BeginDeactivateProductAsync(string fingerprint, string productId, CancellationToken ct = default)
		{
			throw new NotSupportedException();
		}

		public Task EndDeactivateProductAsync(string activationId, string revocationProof, CancellationToken ct = default)
		{
			throw new NotSupportedException();
		}

		public Task RejectRevocationAsync(string activationId, CancellationToken ct = default)
		{
			throw new NotSupportedException();
		}

		public async Task<NonPartnerImportStatusResponse> GetNonPartnerImportStatusAsync(System.Version version, CancellationToken ct = default)
		{
			// The path uses Version.ToString(), so version 1.2.3 requests
			// "/v1/License/NonPartnerImportStatus/1.2.3".
			var request = new RestRequest($"/v1/License/NonPartnerImportStatus/{version}");
			var response = await _sharpClientFacade.Client.ExecuteGetAsync<NonPartnerImportStatusResponse>(request, ct).ConfigureAwait(false);

			response.ThrowOnFaulted();

			return response.Data;
		}
	}
}

/*
 * Declares the v1 license operations: listing contracts for a token, fingerprint and int lcid;
 * activating a contract from a ContractActivation; listing license strings; deactivating a
 * product; rejecting a revocation; and querying non-partner import status for a Version.
 * PollingTimeout and PollingCheckInterval are settable TimeSpan values on the module.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.Contract;

namespace WelnoFen.Client.Abstract.v1.Modules.License
{
    public interface ILicenseModule
    {
        System.TimeSpan PollingTimeout { get; set; }

        System.TimeSpan PollingCheckInterval { get; set; }

        Task<IEnumerable<ContractInfo>> GetContractsAsync(string token, string fingerPrint, int lcid, CancellationToken ct = default);

        Task<ContractActivationState> ActivateContractAsync(ContractActivation contractActivation, CancellationToken ct = default);

        Task<IEnumerable<string>> GetLicensesAsync(string token, string fingerprint, CancellationToken ct = default);

        /// <summary>
        /// Deactivation is split across calls. This one takes a fingerprint and productId and
        /// returns DeactivationInfo. EndDeactivateProductAsync and RejectRevocationAsync are keyed
        /// by an activationId string instead.
        /// </summary>
        Task<DeactivationInfo> BeginDeactivateProductAsync(string fingerprint, string productId,
            CancellationToken ct = default);

        Task EndDeactivateProductAsync(string activationId, string revocationProof, CancellationToken ct = default);

        Task RejectRevocationAsync(string activationId, CancellationToken ct = default);

        Task<NonPartnerImportStatusResponse> GetNonPartnerImportStatusAsync(System.Version version, CancellationToken ct = default);
    }
}

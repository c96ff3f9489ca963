using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.Contract;
using Landeno.LicensingService.Abstract;

namespace WelnoFen.Client.Abstract.v2.Modules.License
{
    /// <summary>
    /// Contract flow: GetContractsAsync lists the contracts, ActivateContractAsync activates one,
    /// and CheckPendingActivationAsync polls the activation until it finishes. Every call is
    /// authenticated with the browser token.
    /// </summary>
    public partial interface ILicenseModule
    {
        /// <summary>
        /// Asks the license system for a list of all applicable contracts for a specific user (via browser-token)
        /// and installation (via fingerprint). The result is a list of of all contracts ranked by priority along with
        /// information about the current status of the contract, e.g. whether an installation of the product is
        /// authorized for the contract or not.
        /// </summary>
        /// <param name="browserToken">the browser token to authenticate the request</param>
        /// <param name="fingerprint">
        /// a fingerprint specific for the local installation/device that will be authorized by the
        /// contract
        /// </param>
        /// <param name="browserLocale"></param>
        /// <param name="installerLocale"></param>
        /// <param name="ct">
        /// cancellation token
        /// </param>
        /// <returns>
        /// a list of <see cref="WelnoFen.Data.Domain.Modules.Contract.ContractInfo" /> objects representing all contracts
        /// available for the installation
        /// </returns>
        Task<IEnumerable<ContractInfo>> GetContractsAsync(string browserToken, string fingerPrint,
            string browserLocale, string installerLocale, CancellationToken ct = default);

        /// <summary>
        /// Asks the license system to activate a specific contract on a specific installation. The contract must be
        /// one of the aplicable contracts as listed by <see cref="GetContractsAsync" />.
        /// </summary>
        /// <param name="browserToken">the browser token to authenticate the request</param>
        /// <param name="contractId">
        /// the id of the contract to apply (see <see cref="WelnoFen.Data.Domain.Modules.Contract.ContractInfo" /> property
        /// <see cref="WelnoFen.Data.Domain.Modules.Contract.ContractInfo.ContractId" />)
        /// </param>
        /// <param name="contractVersion">
        /// the version of the contract to apply (see
        /// <see cref="WelnoFen.Data.Domain.Modules.Contract.ContractInfo" /> property
        /// <see cref="WelnoFen.Data.Domain.Modules.Contract.ContractInfo.ContractVersion" />)
        /// </param>
        /// <param name="fingerprint">
        /// the fingerprint of the installation/device for which the contract
        /// is to be applied
        /// </param>
        /// <param name="ct">
        /// cancellation token
        /// </param>
        /// <returns>
        /// a <see cref="WelnoFen.Data.Domain.Modules.Contract.ContractActivationState" /> with the status of the activation
        /// </returns>
        Task<ContractActivationState> ActivateContractAsync(string browserToken,
            string contractId, string contractVersion, string fingerprint, CancellationToken ct = default);

        /// <summary>
        /// checks the status of a running activation request or deactivation request
        /// </summary>
        /// <param name="browserToken"></param>
        /// <param name="activationId"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<ContractActivationState?> CheckPendingActivationAsync(string browserToken,
            string activationId, CancellationToken ct = default);

        /// <summary>
        /// requests a license for a specific product and contract
        /// </summary>
        /// <param name="browserToken"></param>
        /// <param name="productId"></param>
        /// <param name="contractId"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<LicenseRequestResult> RequestLicenseAsync(string browserToken, string productId, string contractId,
            CancellationToken ct = default);

        /// <summary>
        /// Returns null when there is nothing to deactivate for this fingerprint and product. On
        /// success, the DeactivationInfo it returns feeds EndDeactivateProductAsync.
        /// </summary>
        Task<DeactivationInfo?> BeginDeactivateProductAsync(string browserToken, string fingerprint, string productId,
            CancellationToken ct = default);

        /// <summary>
        /// Completes a deactivation using the revocation proof. The result can be null, so callers
        /// must check for null before using it.
        /// </summary>
        Task<ContractActivationState?> EndDeactivateProductAsync(string browserToken, string activationId,
            string revocationProof, CancellationToken ct = default);

        /// <summary>
        /// Cancels a pending revocation instead of completing it; the bool reports whether the
        /// backend accepted the rejection.
        /// </summary>
        Task<bool> RejectRevocationAsync(string browserToken, string activationId,
            CancellationToken ct = default);
    }
}

/*
 * Declares part of a license module contract: settable polling timeout and interval, plus
 * asynchronous calls for a DxPro trial, contracts, activation, license lists, product
 * deactivation, non-partner import status and a Revit plugin license. Every call accepts an
 * optional cancellation token.
 */
using WelnoFen.Data.Domain.Modules.Contract;

namespace WelnoFen.Client.Abstract.v2.Modules.License;

public partial interface ILicenseModule
{
    TimeSpan  PollingTimeout       { get; set; }

    TimeSpan PollingCheckInterval  { get; set; }

    Task<DxProTrialStatus> GetDxProTrialStatusAsync
        (string                  token, 
         string                  fingerPrint,
         CancellationToken       ct = default);
    
    Task<ContractInfo> CreateDxProTrialAsync
    (string                  token, 
     int                     lcid, 
     string                  fingerPrint,
     CancellationToken       ct = default);
    
    /// <summary>
    /// Unlike CreateDxProTrialAsync, lcid comes after the fingerprint here, so positional calls
    /// must follow each signature's own order.
    /// </summary>
    Task<IEnumerable<ContractInfo>> GetContractsAsync
        (string                  token, 
         string                  fingerPrint,
         int                     lcid,
         CancellationToken       ct = default);
    
    /// <summary>
    /// Takes a single ContractActivation value instead of separate token and fingerprint arguments.
    /// </summary>
    Task<ContractActivationState> ActivateContractAsync
        (ContractActivation      contractActivation, 
         CancellationToken       ct = default);
    
    Task<IEnumerable<string>> GetLicensesAsync
        (string                  token, 
         string                  fingerprint,
         CancellationToken       ct = default);
    
    /// <summary>
    /// Takes no token, only the fingerprint and a product id.
    /// </summary>
    Task<DeactivationInfo> BeginDeactivateProductAsync
        (string fingerprint, 
         string productId,
         CancellationToken ct = default);

    /// <summary>
    /// Identified by activation id rather than by the fingerprint and product id used to begin.
    /// </summary>
    Task EndDeactivateProductAsync
        (string activationId, 
         string revocationProof,
         CancellationToken ct = default);

    Task RejectRevocationAsync
        (string activationId, 
         CancellationToken ct = default);

    Task<NonPartnerImportStatusResponse> GetNonPartnerImportStatusAsync
        (Version version, 
         CancellationToken ct = default);

    Task<string> GetRevitPluginLicenseAsync
        (string token, 
         string fingerprint,
         CancellationToken ct = default);
}

/*
 * Records one contract activation attempt: the contract, the user, when it was created and its
 * current state, plus fields for an assigned entitlement and a failing reason.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public class ContractActivationJob
{
    public string? Id { get; set; }

    public DateTime CreatedOn { get; set; }

    public string? ContractId { get; set; }

    public string? UserId { get; set; }

    public string? Fingerprint { get; set; }

    public string? FriendlyName { get; set; }

    public ContractActivationState ActivationState { get; set; }

    public string? EntitlementIdAssigned { get; set; }

    public string? FailingReason { get; set; }
}

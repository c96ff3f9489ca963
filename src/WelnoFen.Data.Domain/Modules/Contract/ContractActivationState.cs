/*
 * Stages and outcomes of activating a contract: InProgress, listed first and so the default, then
 * one success and four failure cases.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public enum ContractActivationState
    {
        InProgress,
        Successful,
        NoActivationsAvailable,
        FreeEntitlementAssignmentFailed,
        EntitlementActivationFailed,
        JobCuratorSetToFailed
    }

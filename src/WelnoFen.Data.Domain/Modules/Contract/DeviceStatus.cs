/*
 * Device states against its licenses, from activations left to no license; ActivationsLeft is the
 * default.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public enum DeviceStatus
    {
        ActivationsLeft,
        AllActivationsAreUsedUp,
        AlreadyActivated,
        NoLicensesExists
    }

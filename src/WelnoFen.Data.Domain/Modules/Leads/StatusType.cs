/*
 * Four availability states for leads; IsAvailable is the default.
 */
namespace WelnoFen.Data.Domain.Modules.Leads;

public enum StatusType
    {   
        IsAvailable,
        IsNotAvailable,
        IsBlocked,
        IsDisabled
    }

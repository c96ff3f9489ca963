/*
 * Outcomes of an account creation attempt: one success value, then failures for duplicates,
 * missing data, server errors and each rejected field or password rule. The default is
 * AccountCreated.
 */
namespace WelnoFen.Data.Domain.Modules.Account;

public enum SignUpStatus
    {
        AccountCreated,
        EmailAlreadyExists,
        IncompleteData,
        ServerError,
        InvalidEmailAddress,
        EmailAddressBlocked,
        InvalidGivenName,
        InvalidLastName,
        InvalidCompany,
        InvalidSector,
        PasswordTooShort,
        PasswordNotComplex
    }

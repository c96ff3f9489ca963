// Stand-in for the Landeno.Gldf.Signature.Validation.Abstracts namespace of the outside package
// Landeno.Gldf.Signature.Validation (no registry serves it): only the members the client calls.
namespace Landeno.Gldf.Signature.Validation.Abstracts;

public interface IOfflineValidator
{
    Task<ValidationResultContainer> ValidateAsync(byte[] gldfFile, CancellationToken ct = default);
}

public enum ValidationResult
{
    Unknown,
    Invalid,
    Valid,
    Compliant,
    CompliantPublic,
    CompliantPublicUnknownAuthor,
    Trusted,
    TrustedPublic
}

public class ValidationResultContainer
{
    public ValidationResult Result { get; set; }
    public JwtPayload JwtPayload { get; set; } = new();
    /// <summary>The compact JWS read from the container, empty when it holds none.</summary>
    public string JwtSignature { get; set; } = string.Empty;
}

public class JwtPayload
{
    /// <summary>Container entry full name to the hex SHA-256 of its bytes.</summary>
    public Dictionary<string, string> FileHashes { get; set; } = new(StringComparer.Ordinal);
    public string UniqueProductId { get; set; } = string.Empty;
    public string UniqueGldfId { get; set; } = string.Empty;
    public DateTime? ValidTo { get; set; }
    public string Manufacturer { get; set; } = string.Empty;
    public string AuthorizationKeyHash { get; set; } = string.Empty;
    public DateTime? ProductDataTimeCode { get; set; }
    public string RalnerenMemberId { get; set; } = string.Empty;
}

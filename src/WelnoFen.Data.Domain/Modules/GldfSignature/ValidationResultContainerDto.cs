/*
 * Pairs a validation result with a JWT payload and its signature, both of which start non-null.
 */
namespace WelnoFen.Data.Domain.Modules.GldfSignature;

public sealed record ValidationResultContainerDto()
{
    public ValidationResultDto Result { get; set; }
    public JwtPayloadDto JwtPayload { get; set; } = new();
    public string JwtSignature { get; set; } = string.Empty;
}

/*
 * Pairs a validation outcome with its payload and signature, defaulting to empty values.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.GldfSignature;

public class ValidationResultContainer {
	public ValidationResult Result { get; set; }
	public JwtPayload JwtPayload { get; set; } = new ();
	public string JwtSignature { get; set; } = string.Empty;
}

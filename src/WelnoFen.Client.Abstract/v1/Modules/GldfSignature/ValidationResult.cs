/*
 * Lists the possible validation outcomes; Unknown comes first, so it is the zero value that a
 * default-initialized field holds.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.GldfSignature
{
    public enum ValidationResult
    {
        Unknown,
        Valid,
        Unsigned,
        Invalid,
        Expired,
        CorruptZipFile,
        CorruptGldfFile,
        FileTooLarge,
        Compliant,
        CompliantPublic,
        CompliantPublicUnknownAuthor,
        Trusted,
        TrustedPublic
    }
}

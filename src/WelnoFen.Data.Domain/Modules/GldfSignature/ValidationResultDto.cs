/*
 * Results of validating a Gldf file, led by Unknown as the default. Status, file error and
 * compliance or trust levels follow.
 */
namespace WelnoFen.Data.Domain.Modules.GldfSignature;

public enum ValidationResultDto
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

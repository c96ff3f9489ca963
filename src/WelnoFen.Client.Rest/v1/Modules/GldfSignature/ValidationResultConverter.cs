/*
 * Converts signature-validation outcomes from two sources, a REST transfer enum and an offline
 * validator's enum, into the one domain ValidationResult enum. Both static methods are plain
 * switch expressions with no shared state, so they can be called in any order. Each throws rather
 * than falling back to Unknown when it meets a value it has no arm for.
 */
using System;
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using WelnoFen.Data.Domain.Modules.GldfSignature;
using OfflineValidationResult = Landeno.Gldf.Signature.Validation.Abstracts.ValidationResult;

namespace WelnoFen.Client.Rest.v1.Modules.GldfSignature
{
    /// <summary>
    /// Holds no fields, and each call converts exactly one value.
    /// </summary>
    public static class ValidationResultConverter
    {
        /// <summary>
        /// There are thirteen arms, and matching on the member rather than its number lets the DTO
        /// and domain enums number their members differently. A numeric value cast to
        /// ValidationResultDto that has no arm reaches the discard and throws with that value as
        /// ActualValue and the default message.
        /// </summary>
        public static ValidationResult FromDto(ValidationResultDto response)
        {
            // Each member is mapped by name, so a value added on only one side ends in
            // ArgumentOutOfRangeException.
            return response switch
            {
                ValidationResultDto.Unknown                      => ValidationResult.Unknown,
                ValidationResultDto.Invalid                      => ValidationResult.Invalid,
                ValidationResultDto.Valid                        => ValidationResult.Valid,
                ValidationResultDto.Unsigned                     => ValidationResult.Unsigned,
                ValidationResultDto.Expired                      => ValidationResult.Expired,
                ValidationResultDto.CorruptZipFile               => ValidationResult.CorruptZipFile,
                ValidationResultDto.CorruptGldfFile              => ValidationResult.CorruptGldfFile,
                ValidationResultDto.FileTooLarge                 => ValidationResult.FileTooLarge,
                ValidationResultDto.Compliant                    => ValidationResult.Compliant,
                ValidationResultDto.CompliantPublic              => ValidationResult.CompliantPublic,
                ValidationResultDto.CompliantPublicUnknownAuthor => ValidationResult.CompliantPublicUnknownAuthor,
                ValidationResultDto.Trusted                      => ValidationResult.Trusted,
                ValidationResultDto.TrustedPublic                => ValidationResult.TrustedPublic,
                _                                                => throw new ArgumentOutOfRangeException(nameof(response), response, null),
            };
        }

        /// <summary>
        /// Only eight arms exist here, so this method never returns Unsigned, Expired,
        /// CorruptZipFile, CorruptGldfFile or FileTooLarge. Any offline value outside those eight,
        /// named or not, ends in ArgumentOutOfRangeException carrying that value.
        /// </summary>
        public static ValidationResult FromOffline(OfflineValidationResult response)
        {
            // This uses the same name-by-name mapping for the offline enum and must stay in step
            // with FromDto.
            return response switch {
                OfflineValidationResult.Unknown                      => ValidationResult.Unknown,
                OfflineValidationResult.Invalid                      => ValidationResult.Invalid,
                OfflineValidationResult.Valid                        => ValidationResult.Valid,
                OfflineValidationResult.Compliant                    => ValidationResult.Compliant,
                OfflineValidationResult.CompliantPublic              => ValidationResult.CompliantPublic,
                OfflineValidationResult.CompliantPublicUnknownAuthor => ValidationResult.CompliantPublicUnknownAuthor,
                OfflineValidationResult.Trusted                      => ValidationResult.Trusted,
                OfflineValidationResult.TrustedPublic                => ValidationResult.TrustedPublic,
                _                                                    => throw new ArgumentOutOfRangeException(nameof(response), response, null),
            };
        }
    }
}

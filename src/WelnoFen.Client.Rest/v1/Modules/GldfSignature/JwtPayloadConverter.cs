/*
 * Maps a JWT payload into the client's JwtPayload from either of two sources: the DTO returned by
 * the online service, or the payload produced by the offline signature validation library. Both
 * methods copy the same eight fields one to one with no checks or transformation, so a field added
 * to JwtPayload has to be added to both methods.
 */
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using WelnoFen.Data.Domain.Modules.GldfSignature;
using OfflineJwtPayload = Landeno.Gldf.Signature.Validation.Abstracts.JwtPayload;

namespace WelnoFen.Client.Rest.v1.Modules.GldfSignature
{
    public static class JwtPayloadConverter
    {
        /// <summary>
        /// Used by ValidationResultContainerConverter.FromDto for containers that come from the
        /// REST service.
        /// </summary>
        public static JwtPayload FromDto(JwtPayloadDto response) =>
            new JwtPayload
            {
                AuthorizationKeyHash = response.AuthorizationKeyHash,
                RalnerenMemberId       = response.RalnerenMemberId,
                FileHashes           = response.FileHashes,
                Manufacturer         = response.Manufacturer,
                ProductDataTimeCode  = response.ProductDataTimeCode,
                UniqueGldfId         = response.UniqueGldfId,
                UniqueProductId      = response.UniqueProductId,
                ValidTo              = response.ValidTo,
            };

        /// <summary>
        /// Counterpart that reads OfflineJwtPayload, the alias for the validation library's own
        /// JwtPayload type, and is used when a GLDF file is validated locally.
        /// </summary>
        public static JwtPayload FromOffline(OfflineJwtPayload response) =>
            new JwtPayload
            {
                AuthorizationKeyHash = response.AuthorizationKeyHash,
                RalnerenMemberId       = response.RalnerenMemberId,
                FileHashes           = response.FileHashes,
                Manufacturer         = response.Manufacturer,
                ProductDataTimeCode  = response.ProductDataTimeCode,
                UniqueGldfId         = response.UniqueGldfId,
                UniqueProductId      = response.UniqueProductId,
                ValidTo              = response.ValidTo
            };
    }
}

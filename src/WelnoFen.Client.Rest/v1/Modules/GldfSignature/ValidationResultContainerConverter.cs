/*
 * Turns either the online DTO or the offline library's container into one client
 * ValidationResultContainer. JwtSignature is copied, Result goes through ValidationResultConverter
 * and JwtPayload through JwtPayloadConverter, each using the overload that matches its source. As
 * a result, online and offline validation hand callers the same type.
 */
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using WelnoFen.Data.Domain.Modules.GldfSignature;
using OfflineValidationResultContainer = Landeno.Gldf.Signature.Validation.Abstracts.ValidationResultContainer;

namespace WelnoFen.Client.Rest.v1.Modules.GldfSignature
{
    public static class ValidationResultContainerConverter
    {
        public static ValidationResultContainer FromDto(ValidationResultContainerDto response) =>
            new ValidationResultContainer()
            {
                JwtSignature = response.JwtSignature,
                Result = ValidationResultConverter.FromDto(response.Result),
                JwtPayload = JwtPayloadConverter.FromDto(response.JwtPayload),
            };
        
        public static ValidationResultContainer FromOffline(OfflineValidationResultContainer response) =>
            new ValidationResultContainer()
            {
                JwtSignature = response.JwtSignature,
                Result = ValidationResultConverter.FromOffline(response.Result),
                JwtPayload = JwtPayloadConverter.FromOffline(response.JwtPayload),
            };
    }
}

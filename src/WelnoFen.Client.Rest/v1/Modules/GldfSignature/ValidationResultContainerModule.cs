/*
 * Gives callers two ways to validate a GLDF file. Offline wraps a new OfflineValidator from the
 * signature library and runs locally, while Online sends requests through the shared
 * SharpClientFacade.
 */
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using Landeno.Gldf.Signature.Validation;

namespace WelnoFen.Client.Rest.v1.Modules.GldfSignature
{
    public class ValidationResultContainerModule : IValidationResultContainerModule
    {
        public IValidationResultContainerOfflineModule Offline { get; }
        public IValidationResultContainerOnlineModule Online { get; }

        public ValidationResultContainerModule(SharpClientFacade sharpClientFacade)
        {
            // Both modules are built once here, and the properties are read-only.
            Offline = new ValidationResultContainerOfflineModule(new OfflineValidator());
            Online = new ValidationResultContainerOnlineModule(sharpClientFacade);
        }
    }
}

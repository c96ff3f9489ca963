/*
 * Splits validation result container creation into Offline and Online sub-modules, exposed as two
 * read-only properties.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.GldfSignature
{
    public interface IValidationResultContainerModule
    {
        IValidationResultContainerOfflineModule Offline { get; }

        IValidationResultContainerOnlineModule Online { get; }
    }
}

/*
 * Validates a GLDF file locally. The file bytes go to the injected IOfflineValidator, and the
 * library container it returns is mapped to the client type with
 * ValidationResultContainerConverter.FromOffline, with no network request.
 */
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using IOfflineValidator = Landeno.Gldf.Signature.Validation.Abstracts.IOfflineValidator;

namespace WelnoFen.Client.Rest.v1.Modules.GldfSignature
{
    public class ValidationResultContainerOfflineModule : IValidationResultContainerOfflineModule
    {
        private readonly IOfflineValidator _offlineValidator;

        public ValidationResultContainerOfflineModule(IOfflineValidator offlineValidator) =>
            _offlineValidator = offlineValidator;

        public async Task<ValidationResultContainer> CreateValidationResultContainerAsync(
            byte[] gldfFile,
            CancellationToken ct = default
        )
        {
            // The token is handed to the validator, so how cancellation behaves depends on that
            // library; ConfigureAwait(false) keeps the continuation off the caller's
            // synchronization context.
            var validationResultContainer = await _offlineValidator
                .ValidateAsync(gldfFile, ct)
                .ConfigureAwait(false);

            return ValidationResultContainerConverter.FromOffline(validationResultContainer);
        }
    }
}

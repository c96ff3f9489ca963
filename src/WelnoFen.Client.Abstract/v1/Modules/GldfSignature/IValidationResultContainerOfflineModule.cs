/*
 * Creates a ValidationResultContainer from the gldfFile byte array, with the same signature as the
 * online create call.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.GldfSignature
{
    public interface IValidationResultContainerOfflineModule
    {
        Task<ValidationResultContainer> CreateValidationResultContainerAsync(byte[] gldfFile, CancellationToken ct = default);
    }
}

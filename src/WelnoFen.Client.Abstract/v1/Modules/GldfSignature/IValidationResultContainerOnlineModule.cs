/*
 * Creates a ValidationResultContainer from a gldfFile byte array, or fetches an existing one by a
 * checksum string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.GldfSignature
{
    public interface IValidationResultContainerOnlineModule
    {
        Task<ValidationResultContainer> CreateValidationResultContainerAsync(byte[] gldfFile, CancellationToken ct = default);
        Task<ValidationResultContainer> GetValidationResultContainerByChecksumAsync(string checksum, CancellationToken ct = default);
    }
}

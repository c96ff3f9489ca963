/*
 * Validates GLDF files through the REST service in two ways. CreateValidationResultContainerAsync
 * uploads the raw file bytes, and GetValidationResultContainerByChecksumAsync looks up stored
 * results by checksum. Both deserialize ValidationResultContainerDto, call ThrowOnFaulted on the
 * response, and map the result with ValidationResultContainerConverter.FromDto. When the checksum
 * lookup finds nothing, a container whose Result is Unknown is returned instead of null.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.GldfSignature
{
    public class ValidationResultContainerOnlineModule : IValidationResultContainerOnlineModule
    {
        private readonly SharpClientFacade _sharpClientFacade;

        public ValidationResultContainerOnlineModule(SharpClientFacade sharpClientFacade) =>
            _sharpClientFacade = sharpClientFacade;

        public async Task<ValidationResultContainer> CreateValidationResultContainerAsync(
            byte[] gldfFile,
            CancellationToken ct = default
        )
        {
            const string v1ValidationContainer = "v1/GldfSignature/ValidationResultContainer/CreateValidationResultContainer";
            // The file is sent as the raw binary request body rather than as JSON or a form
            // upload, and the Content-Type header identifies it as a GLDF file.
            var restRequest = new RestRequest(v1ValidationContainer, Method.Post)
                .AddHeader("Content-Type", "application/vnd.globallightingdata.gldf")
                .AddParameter(new BodyParameter(gldfFile, ContentType.Binary, DataFormat.Binary));

            var response = await _sharpClientFacade.Client.ExecutePostAsync<Data.Domain.Modules.GldfSignature.ValidationResultContainerDto>(restRequest, ct)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();
            
            // Fake an empty vrc....
            var responseData = response.Data ?? new Data.Domain.Modules.GldfSignature.ValidationResultContainerDto
            {
                Result = Data.Domain.Modules.GldfSignature.ValidationResultDto.Unknown
            };
            
            // When the service sent no body, the DTO built above, which has only Result set to
            // Unknown, is what reaches the converter.
            return ValidationResultContainerConverter.FromDto(responseData);
        }
        
        public async Task<ValidationResultContainer> GetValidationResultContainerByChecksumAsync(
            string checksum,
            CancellationToken ct = default
        )
        {
            const string v1ValidationContainer = "v1/GldfSignature/ValidationResultContainer/GetValidationResultContainerByChecksum";
            
            // The checksum travels in the query string, and RestSharp URL-encodes query parameters
            // by default.
            var restRequest = new RestRequest(v1ValidationContainer, Method.Get)
                .AddQueryParameter("checksum", checksum);

            // The endpoint answers with an array even though only one container is wanted.
            var response = await _sharpClientFacade.Client.ExecuteGetAsync<Data.Domain.Modules.GldfSignature.ValidationResultContainerDto[]>(restRequest, ct)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();
            
            // The null-conditional covers a missing body and FirstOrDefault covers an empty array,
            // so both cases lead to the Unknown container below. If several entries share the
            // checksum, only the first is used.
            var dto = response.Data?.FirstOrDefault();
            if (dto is null)
            {
                // Fake an empty vrc....
                return new ValidationResultContainer
                {
                    Result = ValidationResult.Unknown
                };
            }
            
            return ValidationResultContainerConverter.FromDto(dto);
        }
    }
}

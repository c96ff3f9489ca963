// Stands in for the backend's GLDF signature service (v1 GldfSignature/ValidationResultContainer
// routes of the 005 client). An uploaded file (Content-Type application/vnd.globallightingdata.gldf)
// is validated by the same stand-in validator the client's offline module uses
// (stubs/Landeno.Gldf.Signature.Validation), so both give one verdict for one file. Each result is
// kept under the file's SHA-256 as hex, which is the checksum the lookup route takes.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Landeno.Gldf.Signature.Validation;
using WelnoFen.Data.Domain.Modules.GldfSignature;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal static class GldfRoutes
{
    private const string GldfContentType = "application/vnd.globallightingdata.gldf";

    public static void MapGldfSignature(this WebApplication app)
    {
        var validator = new OfflineValidator();
        var byChecksum = new ConcurrentDictionary<string, ValidationResultContainerDto>(StringComparer.OrdinalIgnoreCase);

        app.MapPost("/v1/GldfSignature/ValidationResultContainer/CreateValidationResultContainer", async (HttpRequest request) =>
        {
            if (!string.Equals(request.ContentType, GldfContentType, StringComparison.OrdinalIgnoreCase))
                return Fail(415, $"The body must be a GLDF file ({GldfContentType}).");
            using var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            if (body.Length == 0)
                return Fail(400, "The body holds no file.");

            var file = body.ToArray();
            var container = await validator.ValidateAsync(file, request.HttpContext.RequestAborted);
            var payload = container.JwtPayload;
            var dto = new ValidationResultContainerDto
            {
                Result = Enum.Parse<ValidationResultDto>(container.Result.ToString()),
                JwtSignature = container.JwtSignature,
                JwtPayload = new JwtPayloadDto
                {
                    RalnerenMemberId = payload.RalnerenMemberId, Manufacturer = payload.Manufacturer,
                    UniqueGldfId = payload.UniqueGldfId, UniqueProductId = payload.UniqueProductId,
                    FileHashes = payload.FileHashes, ValidTo = payload.ValidTo,
                    AuthorizationKeyHash = payload.AuthorizationKeyHash, ProductDataTimeCode = payload.ProductDataTimeCode,
                },
            };
            byChecksum[Convert.ToHexString(SHA256.HashData(file))] = dto;
            return Json(dto);
        });

        app.MapGet("/v1/GldfSignature/ValidationResultContainer/GetValidationResultContainerByChecksum", (string? checksum) =>
            string.IsNullOrWhiteSpace(checksum) ? Fail(400, "checksum is missing.")
            : Json(byChecksum.TryGetValue(checksum, out var dto) ? [dto] : Array.Empty<ValidationResultContainerDto>()));
    }
}

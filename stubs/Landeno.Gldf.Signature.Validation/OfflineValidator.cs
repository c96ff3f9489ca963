// Stand-in for Landeno.Gldf.Signature.Validation.OfflineValidator, the offline GLDF signature
// validator of the outside package Landeno.Gldf.Signature.Validation (no registry serves it).
//
// A signed GLDF, as this stand-in reads it, is a ZIP container holding:
// - the entry "META-INF/signature.jwt" (SignatureEntryName): a compact JWS (JWT) whose protected
//   header carries the signer's public key as "jwk" (RFC 7515 4.1.3), e.g. EC P-256 with ES256;
//   the signature is verified against that key;
// - claims named as JwtPayload's properties in camelCase: "fileHashes" (object: full name of every
//   other file entry -> SHA-256 of its bytes as hex, either case), "validTo" and
//   "productDataTimeCode" (ISO 8601), "manufacturer", "ralnerenMemberId", "uniqueGldfId",
//   "uniqueProductId", "authorizationKeyHash" (strings).
// Result: Unknown when the container holds no signature entry; Invalid when the bytes are no ZIP,
// the token or its claims cannot be read, the signature does not verify, "fileHashes" does not
// list exactly the other file entries with their hashes, or "validTo" has passed; else Valid.
// The trust levels (Compliant*, Trusted*) need the maker's key registry, which is not at hand.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;
using Landeno.Gldf.Signature.Validation.Abstracts;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Landeno.Gldf.Signature.Validation;

public class OfflineValidator : IOfflineValidator
{
    public const string SignatureEntryName = "META-INF/signature.jwt";

    private static readonly JsonSerializerOptions PayloadOptions = new(JsonSerializerDefaults.Web);

    public async Task<ValidationResultContainer> ValidateAsync(byte[] gldfFile, CancellationToken ct = default)
    {
        var container = new ValidationResultContainer();
        var fileHashes = new Dictionary<string, string>(StringComparer.Ordinal);
        try
        {
            using var zip = new ZipArchive(new MemoryStream(gldfFile), ZipArchiveMode.Read);
            foreach (var entry in zip.Entries.Where(e => !e.FullName.EndsWith('/')))
            {
                await using var stream = entry.Open();
                if (entry.FullName == SignatureEntryName)
                    container.JwtSignature = (await new StreamReader(stream).ReadToEndAsync(ct).ConfigureAwait(false)).Trim();
                else
                    fileHashes[entry.FullName] = Convert.ToHexString(await SHA256.HashDataAsync(stream, ct).ConfigureAwait(false));
            }
        }
        catch (InvalidDataException)
        {
            container.Result = ValidationResult.Invalid;
            return container;
        }

        if (container.JwtSignature.Length > 0)
            container.Result = await IsIntactAsync(container, fileHashes).ConfigureAwait(false) ? ValidationResult.Valid : ValidationResult.Invalid;
        return container;
    }

    private static async Task<bool> IsIntactAsync(ValidationResultContainer container, Dictionary<string, string> fileHashes)
    {
        JsonWebKey key;
        try
        {
            var token = new JsonWebToken(container.JwtSignature);
            container.JwtPayload = JsonSerializer.Deserialize<JwtPayload>(Base64UrlEncoder.Decode(token.EncodedPayload), PayloadOptions) ?? new();
            using var header = JsonDocument.Parse(Base64UrlEncoder.Decode(token.EncodedHeader));
            if (!header.RootElement.TryGetProperty("jwk", out var jwk))
                return false;
            key = new JsonWebKey(jwk.GetRawText());
        }
        catch (Exception e) when (e is ArgumentException or FormatException or JsonException)
        {
            return false;
        }

        var validation = await new JsonWebTokenHandler().ValidateTokenAsync(container.JwtSignature, new TokenValidationParameters
        {
            IssuerSigningKey = key,
            ValidateIssuer = false,
            ValidateAudience = false,
            // The GLDF's own validity date is "validTo", checked below.
            ValidateLifetime = false,
            RequireExpirationTime = false,
        }).ConfigureAwait(false);

        var claimed = container.JwtPayload.FileHashes ?? [];
        return validation.IsValid
            && claimed.Count == fileHashes.Count
            && fileHashes.All(f => claimed.TryGetValue(f.Key, out var hash) && string.Equals(hash, f.Value, StringComparison.OrdinalIgnoreCase))
            && (container.JwtPayload.ValidTo is not { } validTo || validTo.ToUniversalTime() >= DateTime.UtcNow);
    }
}

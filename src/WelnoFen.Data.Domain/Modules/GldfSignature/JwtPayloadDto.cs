/*
 * Mutable record holding the fields of a GLDF signature JWT payload; every string member starts
 * empty rather than null, and both dates start unset.
 */
using System;
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.GldfSignature;

public sealed record JwtPayloadDto()
{
    public string RalnerenMemberId { get; set; } = string.Empty;
    public string Manufacturer { get; set; } = string.Empty;
    public string UniqueGldfId { get; set; } = string.Empty;
    public string UniqueProductId { get; set; } = string.Empty;
    /// <summary>
    /// Keys compare ordinally, so lookups are case-sensitive and culture-independent.
    /// </summary>
    public Dictionary<string, string> FileHashes { get; set; } = new(StringComparer.Ordinal);
    public DateTime? ValidTo { get; set; }
    public string AuthorizationKeyHash { get; set; } = string.Empty;
    public DateTime? ProductDataTimeCode { get; set; }
}

/*
 * Carries a JWT payload's claims: file hashes, identifiers, manufacturer, key hash and optional
 * dates; strings start empty.
 */
using System;
using System.Collections.Generic;

namespace WelnoFen.Client.Abstract.v1.Modules.GldfSignature;

public class JwtPayload {
	/// <summary>
	/// Ordinal comparison means keys match case-sensitively and regardless of culture.
	/// </summary>
	public Dictionary<string, string> FileHashes { get; set; } = new (StringComparer.Ordinal);
	public string UniqueProductId { get; set; } = string.Empty;
	public string UniqueGldfId { get; set; } = string.Empty;
	public DateTime? ValidTo { get; set; }

	public string Manufacturer { get; set; } = string.Empty;

	public string AuthorizationKeyHash { get; set; } = string.Empty;
	public DateTime? ProductDataTimeCode { get; set; }

	public string RalnerenMemberId { get; set; } = string.Empty;
}

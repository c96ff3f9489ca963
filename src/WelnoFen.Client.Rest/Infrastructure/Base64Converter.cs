/*
 * Encodes and decodes Base64 between strings (as UTF-8) and byte arrays, by default in a URL-safe
 * alphabet with the padding removed. Null input returns null throughout. The Try variants wrap the
 * throwing methods and catch every exception. They report success only for a non-empty result, so
 * empty input also reports false.
 */
using System;
using System.Text;

namespace WelnoFen.Client.Rest.Infrastructure;

public static class Base64Converter
{
    public static string? Base64Decode(string? base64, bool urlSafe = true)
    {
        if (base64 == null) return null;

        var bytes = Base64DecodeToArray(base64, urlSafe);

        return Encoding.UTF8.GetString(bytes);
    }

    public static byte[]? Base64DecodeToArray(string? base64, bool urlSafe = true)
    {
        if (base64 == null) return null;

        // With urlSafe false, the text goes to Convert.FromBase64String unchanged, so URL-safe
        // text fails there.
        return Convert.FromBase64String(urlSafe ? ToDefaultBase64String(base64) : base64);
    }

    public static string? Base64Encode(string? value, bool urlSafe = true)
    {
        if (value == null) return null;

        return Base64Encode(Encoding.UTF8.GetBytes(value), urlSafe);
    }

    public static string? Base64Encode(byte[]? value, bool urlSafe = true)
    {
        if (value == null) return null;

        var result = Convert.ToBase64String(value);

        return urlSafe ? ToUrlSafeString(result) : result;
    }

    public static bool TryBase64Decode(string? base64, out string? result) => Try(Base64Decode, base64, true, out result);

    public static bool TryBase64DecodeToBytes(string? base64, out byte[]? result) => TryDecode(Base64DecodeToArray, base64, true, out result);

    public static bool TryBase64Encode(string? value, out string? result) => Try(Base64Encode, value, true, out result);

    public static bool TryBase64Encode(byte[]? value, out string? result) => TryEncode(Base64Encode, value, true, out result);

    public static bool TryBase64DecodeNotUrlSafe(string? base64, out string? result) => Try(Base64Decode, base64, false, out result);

    public static bool TryBase64DecodeToBytesNotUrlSafe(string? base64, out byte[]? result) => TryDecode(Base64DecodeToArray, base64, false, out result);

    public static bool TryBase64EncodeNotUrlSafe(string? value, out string? result) => Try(Base64Encode, value, false, out result);

    public static bool TryBase64EncodeNotUrlSafe(byte[]? value, out string? result) => TryEncode(Base64Encode, value, false, out result);

    /// <summary>
    /// Maps '/' to '-' and '+' to '_' and drops the '=' padding. ToDefaultBase64String reverses
    /// exactly this mapping, so the two must be changed together.
    /// </summary>
    private static string ToUrlSafeString(string value) => value.Replace('/', '-').Replace('+', '_').Replace("=", "");

    /// <summary>
    /// Restores the padding from the length, because Base64 comes in blocks of 4. For example,
    /// "TWE" (length 3) becomes "TWE=" and "TQ" (length 2) becomes "TQ==". A remainder of 1 gets no
    /// padding, and Convert.FromBase64String then throws.
    /// </summary>
    private static string ToDefaultBase64String(string value)
    {
        var result = value.Replace('-', '/').Replace('_', '+');

        return (value.Length % 4) switch
        {
            2 => result + "==",
            3 => result + "=",
            _ => result
        };
    }

    /// <summary>
    /// Any exception from func makes this report false with result left null. A whitespace-only
    /// result also reports false, but result still holds that string.
    /// </summary>
    private static bool Try(Func<string?, bool, string?> func, string? value, bool urlSafe, out string? result)
    {
        result = null;

        try
        {
            result = func(value, urlSafe);
            return !string.IsNullOrWhiteSpace(result);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Success here needs at least one byte, so an empty input decodes to an empty array and
    /// reports false.
    /// </summary>
    private static bool TryDecode(Func<string?, bool, byte[]?> func, string? value, bool urlSafe, out byte[]? result)
    {
        result = null;

        try
        {
            result = func(value, urlSafe);
            return result is { Length: > 0 };
        }
        catch
        {
            return false;
        }
    }

    private static bool TryEncode(Func<byte[]?, bool, string?> func, byte[]? value, bool urlSafe, out string? result)
    {
        result = null;

        try
        {
            result = func(value, urlSafe);
            return !string.IsNullOrWhiteSpace(result);
        }
        catch
        {
            return false;
        }
    }
}

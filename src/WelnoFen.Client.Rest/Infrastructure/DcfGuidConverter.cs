/*
 * Converts byte arrays to uppercase hex strings and back, two hex characters per byte.
 */
using System;
using System.Linq;

namespace WelnoFen.Client.Rest.Infrastructure;

public static class DcfGuidConverter
{
    public static string ToString(byte[] dcfGuidHash) => Convert.ToHexString(dcfGuidHash);

    /// <summary>
    /// Reads character pairs from even offsets only. An odd-length string makes the last Substring
    /// throw.
    /// </summary>
    public static byte[] ToArray(string dcfGuidHash) => Enumerable.Range(0, dcfGuidHash.Length)
        .Where(x => x % 2 == 0)
        .Select(x => Convert.ToByte(dcfGuidHash.Substring(x, 2), 16))
        .ToArray();
}

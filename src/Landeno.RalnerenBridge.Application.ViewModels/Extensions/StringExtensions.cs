namespace Landeno.RalnerenBridge.Application.ViewModels.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Example: "1.2.3-beta.4+abc" gives "1.2.3".
    /// </summary>
    public static string ToVersionWithoutRevision(this string infoVersion)
    {
        var version = infoVersion.ToVersion();
        return $"{version.Major}.{version.Minor}.{version.Build}";
    }

    public static string ToVersionWithRevision(this string infoVersion)
    {
        var version = infoVersion.ToVersion();
        return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
    }

    private static Version ToVersion(this string infoVersion)
    {
        // Handle null or whitespace: 0.0.0.0, as new Version() would leave build and revision at -1
        if (string.IsNullOrWhiteSpace(infoVersion))
            return new Version(0, 0, 0, 0);

        // Remove build metadata (+...)
        var core = infoVersion.Split('+')[0];

        // Split by pre-release or revision
        var parts = core.Split('-', 2);

        // String.Split never returns an empty array, so this branch cannot be reached.
        if (parts.Length == 0)
            return new Version();

        // Throws on a malformed core such as "1" or "abc"; only null or whitespace input is
        // caught.
        var baseVersion = Version.Parse(parts[0]);

        // Start default revision; a missing build ("1.2") counts as 0
        baseVersion = new Version(
            baseVersion.Major,
            baseVersion.Minor,
            Math.Max(baseVersion.Build, 0),
            int.MaxValue);

        if (parts.Length == 1)
            return baseVersion;

        var pre = parts[1];

        // If the pre-release part contains a numeric revision
        var preParts = pre.Split('.');
        // Only the second dot-separated segment is read, e.g. "rc.7" gives 7.
        if (preParts.Length > 1 && int.TryParse(preParts[1], out var revision))
        {
            return new Version(baseVersion.Major, baseVersion.Minor, baseVersion.Build, revision);
        }

        return baseVersion;
    }
}

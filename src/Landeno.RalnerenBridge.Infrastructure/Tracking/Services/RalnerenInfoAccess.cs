using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public static class RalnerenInfoAccess
{
    /// <summary> Registry key for the Evolution installation </summary>
    public const string EvoInstallationKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{5FF70775-5D3A-4A26-B9ED-1BF642E9987C}";

    /// <summary> Registry key for the Evolution Default Icon </summary>
    public const string EvoDefaultIconKey = @"HKEY_CLASSES_ROOT\Landeno.Ralneren.Document\DefaultIcon";

    /// <summary> Registry key for the Evolution User sector information </summary>
    public const string EvoUserSectorKey = @"HKEY_CURRENT_USER\Software\LANDENO GmbH\RalneRen 5.0\Feedback";

    /// <summary> Registry key for the Evolution Instance Id information </summary>
    public const string EvoInstanceIdKey = @"HKEY_USERS\.DEFAULT\Software\LANDENO GmbH\RalneRen 5.0\Feedback";

    /// <summary> Registry key for the Evolution User Id information </summary>
    public const string EvoUserIdKey = @"HKEY_CURRENT_USER\SOFTWARE\LANDENO GmbH\RalneRen 5.0\Account";

    /// <summary> Registry value for the Evolution Version </summary>
    public const string EvoDisplayVersionValue = "DisplayVersion";

    /// <summary> Registry value for the Evolution Install Location </summary>
    public const string EvoInstallLocationValue = "InstallLocation";

    /// <summary> Registry value for the Evolution Default User sector </summary>
    public const string EvoSectorValue = "Sector";

    /// <summary> Registry value for the Evolution Instance Id information </summary>
    public const string EvoInstanceIdValue = "InstanceId";

    /// <summary> Registry value for the Evolution User Id information </summary>
    public const string EvoUserIdValue = "UserId";

    /// <summary>
    /// Returns the full path of the RalneRen Evolution LoginCache.xml file.
    /// Path: %LOCALAPPDATA%\LANDENO GmbH\RalneRen\LoginCache.xml
    /// </summary>
    public static string LoginCacheXmlPath() => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "LANDENO GmbH", "RalneRen", "LoginCache.xml");

    internal static string GetString(string key, string value, string fallback = null)
    {
        // Off Windows the registry is never touched and the fallback is used. The cast throws if
        // the registry value exists but is not a string.
        var result = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? (string)Registry.GetValue(key, value, fallback) : fallback;
        // A missing value with a null fallback becomes string.Empty, so callers never receive
        // null.
        return result ?? string.Empty;
    }

    internal static int? GetInt(string key, string value, int? fallback = default)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            return fallback;

        // The cast throws if the stored value is not a DWORD, for example a string value. A
        // missing key or value yields the fallback, which is null by default.
        return (int?)Registry.GetValue(key, value, fallback);
    }


    public static string GetEvoVersion() => GetString(EvoInstallationKey, EvoDisplayVersionValue, string.Empty);

    public static string GetEvoDirectory() => GetString(EvoInstallationKey, EvoInstallLocationValue, string.Empty);

    /// <summary>
    /// An empty value name reads the key's default value.
    /// </summary>
    public static string GetEvoDefaultIcon() => GetString(EvoDefaultIconKey, "", string.Empty);

    /// <summary>
    /// A missing sector value maps to 0, so 0 also means "unknown".
    /// </summary>
    public static int GetUserSector() => GetInt(EvoUserSectorKey, EvoSectorValue) ?? 0;

    public static string GetInstanceId() => GetString(EvoInstanceIdKey, EvoInstanceIdValue, string.Empty);

    public static string GetUserId() => GetString(EvoUserIdKey, EvoUserIdValue, string.Empty);

    /// <summary>
    /// Returns the LDAP user ID from RalneRen Evolution 5.1 LoginCache.xml.
    /// </summary>
    public static string GetLdapUserId() => GetUpdateXmlInfo(EvoUserIdValue);

    /// <summary>
    /// Returns the DIALuxer Web Token from RalneRen Evolution LoginCache.xml.
    /// </summary>
    public static string GetRalnerenToken() => GetUpdateXmlInfo("Token");

    /// <summary>
    /// Reads a child element value from the RalneRen Evolution LoginCache.xml.
    /// Returns string.Empty when the file does not exist or the element is missing.
    /// </summary>
    internal static string GetUpdateXmlInfo(string elementKey)
    {
        string xmlFilePath = LoginCacheXmlPath();

        // A missing cache file gives an empty result instead of throwing; an existing but
        // malformed file still throws from XDocument.Load.
        if (!File.Exists(xmlFilePath))
            return string.Empty;

        using (var stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
        {
            XDocument doc = XDocument.Load(stream);
            // Only direct children of the root element are searched, and the first match wins; a
            // missing root or element gives string.Empty.
            return doc.Root?.Element(elementKey)?.Value ?? string.Empty;
        }
    }
}

/*
 * Classifies the running platform into a UserOperatingSystem value. It checks Linux, Android and
 * iOS first, and otherwise reads the Windows version numbers. A version that matches none of the
 * cases throws instead of returning None.
 */
using System.ComponentModel;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public static class OperatingSystemInfoAccess
{
    public static UserOperatingSystem GetUserOperatingSystem()
    {
        if (OperatingSystem.IsLinux())
        {
            return UserOperatingSystem.Linux;
        }

        if (OperatingSystem.IsAndroid())
        {
            return UserOperatingSystem.Android;
        }

        if (OperatingSystem.IsIOS())
        {
            return UserOperatingSystem.IOS;
        }

        var version = Environment.OSVersion.Version;
        switch (version)
        {
            case { Major: 10 }:
                // Windows 11 still reports major version 10, so build 22000 splits the two: build
                // 19045 gives Windows10 and build 22631 gives Windows11.
                return version.Build < 22000 ? UserOperatingSystem.Windows10 : UserOperatingSystem.Windows11;
            case { Major: 6, Minor: 2 }:
                return UserOperatingSystem.Windows8;
            case { Major: 6, Minor: 1 }:
                return UserOperatingSystem.Windows7;
        }

        throw new InvalidEnumArgumentException($"Unknown Windows Version: {version}");
    }
}

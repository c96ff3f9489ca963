/*
 * Operating systems a user can be classified as; None is the default value.
 */
namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;

public enum UserOperatingSystem
{
    None,
    Linux,
    Android,
    IOS,
    Windows7,
    Windows8,
    Windows10,
    Windows11
}

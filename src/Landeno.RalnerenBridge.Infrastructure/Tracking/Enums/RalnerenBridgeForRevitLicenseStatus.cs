/*
 * Tells licensed use apart from trial use in tracking data.
 */
namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;

public enum RalnerenBridgeForRevitLicenseStatus
{
    Licensed,
    Trial
}

/*
 * Names four IFC schema versions as values for tracking data.
 */
namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;

public enum IfcFileVersion
{
    Ifc2X3,
    Ifc2X2,
    Ifc4_1,
    Ifc4_3
}

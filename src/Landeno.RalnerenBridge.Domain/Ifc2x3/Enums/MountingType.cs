/*
 * Luminaire mountings, which IfcFileReader parses from TM-32 text ignoring case.
 */
namespace Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

public enum MountingType
{
    Surface,
    Recessed,
    Suspended
}

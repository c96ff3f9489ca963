/*
 * Node kinds in IfcFileReader's tree; IfcSite also maps to Project.
 */
namespace Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

public enum IfcSpatialType
{
    Project,
    Building,
    Level,
    Room,
    Zone,
    LuminaireWaypoint
}

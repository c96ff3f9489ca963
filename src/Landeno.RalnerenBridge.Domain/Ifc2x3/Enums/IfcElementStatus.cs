namespace Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

/// <summary>
/// How an element of the IFC file compares with the open Revit document.
/// </summary>
public enum IfcElementStatus
{
    New,
    Updated,
    Deleted,
    Unchanged
}

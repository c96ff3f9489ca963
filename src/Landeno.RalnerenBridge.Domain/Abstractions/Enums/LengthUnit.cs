namespace Landeno.RalnerenBridge.Domain.Abstractions.Enums;

/// <summary>
/// The length unit an IFC file gives its coordinates and lengths in.
/// </summary>
public enum LengthUnit
{
    Millimetre,
    Centimetre,
    Metre,
    Foot,
    Inch
}

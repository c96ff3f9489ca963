/*
 * A plain holder of a luminaire type's TM-32 values that IfcFileReader fills through reflection.
 * Each property name must therefore match the IFC property name exactly, including case; renaming
 * a property silently stops it from being imported.
 */
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

namespace Landeno.RalnerenBridge.Domain.Ifc2x3;

/// <summary>
/// The TM-32 data of a luminaire type, read from the property sets of its IfcLightFixtureType by
/// property name. The eight lengths are in feet, Revit's internal unit; null means not given.
/// </summary>
public class Tm32Parameter
{
    public string? Description { get; set; }
    public double? Diameter { get; set; }
    public double? DiameterOfLuminousArea { get; set; }
    public double? Height { get; set; }
    public double? HeightOfLuminousArea { get; set; }
    public string? LastUpdated { get; set; }
    public double? Length { get; set; }
    public double? LengthOfLuminousArea { get; set; }
    public string? Manufacturer { get; set; }
    public string? ManufacturerUrl { get; set; }
    public string? ProductName { get; set; }
    public double? Width { get; set; }
    public double? WidthOfLuminousArea { get; set; }
    /// <summary>
    /// Read from a number and rounded to an integer.
    /// </summary>
    public int? ColorRenderingIndex { get; set; }
    public double? CorrelatedColorTemperature { get; set; }
    public double? LightLossFactor { get; set; }
    public string? PhotometricWebFile { get; set; }
    /// <summary>
    /// Filled from text matched to a MountingType name ignoring case. Unmatched text leaves it
    /// null.
    /// </summary>
    public MountingType? MountingType { get; set; }
    public int? NumberOfLightOutputs { get; set; }
    public double? ApparentLoad { get; set; }
    /// <summary>
    /// Only a T or F logical sets this; U or any other value leaves it null.
    /// </summary>
    public bool? Dimmable { get; set; }
    public string? DimmingMethodProtocol { get; set; }
    public double? DimmingRange { get; set; }
    public bool? LedModuleReplaceable { get; set; }
    public string? LightSource { get; set; }
    public double? RatedInputPower { get; set; }
    public double? VoltageNominal { get; set; }

    /// <summary>
    /// IfcFileReader converts exactly these properties to feet. A new length property must be added
    /// here, or it stays in file units.
    /// </summary>
    internal static readonly string[] LengthProperties =
    [
        nameof(Diameter), nameof(DiameterOfLuminousArea), nameof(Height), nameof(HeightOfLuminousArea),
        nameof(Length), nameof(LengthOfLuminousArea), nameof(Width), nameof(WidthOfLuminousArea)
    ];
}

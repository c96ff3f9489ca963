/*
 * Read parses the STEP text, accepts only an IFC2X3 schema and takes the length unit from the
 * project. It then builds a reader whose constructor indexes each parent's children and each
 * element's type once. Node walks down from the IfcProject, turns each light fixture into a
 * luminaire leaf and hands the nearest storey down to it. Zones are added to the project node
 * afterwards. Luminaire types are cached by entity id, and positions, elevations and TM-32 lengths
 * are converted to feet, while directions are not.
 */
using System.Globalization;
using System.Reflection;
using Landeno.MathTypes;
using Landeno.RalnerenBridge.Domain.Abstractions.Enums;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

namespace Landeno.RalnerenBridge.Domain.Ifc2x3;

internal sealed record IfcStorey(string Name, double Elevation);

internal sealed record IfcLuminaireType(string Name, Tm32Parameter Parameter);

/// <summary>
/// Position (feet) and Direction (the local X axis) are in the file's world coordinates.
/// </summary>
internal sealed record IfcLuminaire(string GlobalId, string Name, IfcLuminaireType Type, Vector3D Position,
    Vector3D Direction, IfcStorey? Storey);

/// <summary>
/// A spatial element, a zone, or a luminaire (SpatialType LuminaireWaypoint with Luminaire set).
/// </summary>
internal sealed record IfcNode(string GlobalId, string Name, IfcSpatialType SpatialType, IfcLuminaire? Luminaire = null)
{
    public List<IfcNode> Children { get; } = [];

    /// <summary>
    /// Depth-first pre-order: a project with children B (which holds C) and D yields B, C, D.
    /// </summary>
    public IEnumerable<IfcNode> Descendants() => Children.SelectMany(c => c.Descendants().Prepend(c));
}

/// <summary>
/// Reads what the import needs from an IFC2x3 file: the project's spatial decomposition
/// (IfcRelAggregates, IfcRelContainedInSpatialStructure), zones (IfcRelAssignsToGroup), light
/// fixtures with their types (IfcRelDefinesByType), placements and TM-32 property sets, and the
/// length unit. Lengths and positions come out in feet.
/// </summary>
internal sealed class IfcFileReader
{
    private const string GlobalIdDigits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

    /// <summary>
    /// Only these types and light fixtures become nodes. Because IfcSite maps to Project, a site
    /// appears as a Project node under the project.
    /// </summary>
    private static readonly Dictionary<string, IfcSpatialType> SpatialTypes = new()
    {
        ["IFCPROJECT"] = IfcSpatialType.Project,
        ["IFCSITE"] = IfcSpatialType.Project,
        ["IFCBUILDING"] = IfcSpatialType.Building,
        ["IFCBUILDINGSTOREY"] = IfcSpatialType.Level,
        ["IFCSPACE"] = IfcSpatialType.Room
    };

    private readonly StepFile _step;
    /// <summary>
    /// Feet per file unit. For example, 3048 mm × (1/304.8) = 10 ft. Feet, and any unit not listed,
    /// keep a factor of 1.
    /// </summary>
    private readonly double _feetPerUnit;
    /// <summary>
    /// Maps a parent entity id to its child refs. In IFC2x3, IfcRelAggregates holds the whole at
    /// attribute 4 and the parts at 5, while IfcRelContainedInSpatialStructure holds the elements
    /// at 4 and the structure at 5. Children of a relation without a parent are filed under 0.
    /// </summary>
    private readonly ILookup<int, StepRef> _children;
    /// <summary>
    /// Maps an element id to its type ref (RelatedObjects at 4, RelatingType at 5). If several
    /// IfcRelDefinesByType name the same element, the one last in the file wins.
    /// </summary>
    private readonly Dictionary<int, StepRef> _typeOf = [];
    private readonly Dictionary<int, IfcLuminaireType> _types = [];

    private IfcFileReader(StepFile step, LengthUnit unit)
    {
        _step = step;
        _feetPerUnit = unit switch
        {
            LengthUnit.Millimetre => 1 / 304.8,
            LengthUnit.Centimetre => 1 / 30.48,
            LengthUnit.Metre => 1 / 0.3048,
            LengthUnit.Inch => 1 / 12.0,
            _ => 1
        };
        // Aggregated parts come before contained elements, each in file order.
        _children = step.OfType("IFCRELAGGREGATES").SelectMany(r => r.Refs(5).Select(c => (Parent: r.Ref(4), Child: c)))
            .Concat(step.OfType("IFCRELCONTAINEDINSPATIALSTRUCTURE").SelectMany(r => r.Refs(4).Select(c => (Parent: r.Ref(5), Child: c))))
            .ToLookup(p => p.Parent?.Id ?? 0, p => p.Child);
        foreach (var relation in step.OfType("IFCRELDEFINESBYTYPE"))
            foreach (var related in relation.Refs(4))
                _typeOf[related.Id] = relation.Ref(5) ?? default;
    }

    public static (IfcNode Project, LengthUnit Unit) Read(FileInfo file)
    {
        var step = StepFile.Parse(File.ReadAllText(file.FullName));
        if (!step.Schema.StartsWith("IFC2X3", StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException($"{file.Name} is an {step.Schema} file; only IFC2X3 files are read.");
        var project = step.OfType("IFCPROJECT").FirstOrDefault()
                      ?? throw new InvalidDataException($"{file.Name} holds no IfcProject.");
        var unit = ReadLengthUnit(step, project);
        var reader = new IfcFileReader(step, unit);
        var node = reader.Node(project, null);
        node.Children.AddRange(step.OfType("IFCZONE").Select(reader.Zone));
        return (node, unit);
    }

    public static bool TryToGuid(string? globalId, out Guid guid)
    {
        guid = Guid.Empty;
        // Null, a length other than 22, or a character outside GlobalIdDigits returns false and
        // leaves Guid.Empty.
        if (globalId is not { Length: 22 } || globalId.Any(c => !GlobalIdDigits.Contains(c)))
            return false;
        // The 22 base-64 digits are the 128-bit number whose hexadecimal form is the GUID.
        var value = globalId.Aggregate(UInt128.Zero, (v, c) => v * 64 + (uint)GlobalIdDigits.IndexOf(c));
        // Digits are folded most significant first. The 22 digits carry 132 bits, so unchecked
        // UInt128 arithmetic keeps only the lowest two bits of the first digit. Example: 21 zeros
        // and then a 1 give 1, which is formatted as 31 zeros and a 1.
        guid = Guid.ParseExact(value.ToString("x32", CultureInfo.InvariantCulture), "N");
        return true;
    }

    private static LengthUnit ReadLengthUnit(StepFile step, StepEntity project)
    {
        // Attribute 8 of IfcProject is its IfcUnitAssignment, and attribute 0 of that lists the
        // units. Attribute 1 of each unit is its UnitType, and the first length unit found
        // decides. With no assignment, the loop does not run and the result is metres.
        foreach (var unit in step[project.Ref(8)]?.Refs(0).Select(r => step[r]) ?? [])
        {
            if (unit?.Attributes[1] is not StepEnum { Value: "LENGTHUNIT" })
                continue;
            // Attribute 2 is the SI prefix. No prefix means metres, and any prefix other than
            // centi or milli throws.
            if (unit.Type == "IFCSIUNIT")
                return (unit.Attributes[2] as StepEnum?)?.Value switch
                {
                    null => LengthUnit.Metre,
                    "CENTI" => LengthUnit.Centimetre,
                    "MILLI" => LengthUnit.Millimetre,
                    var prefix => throw new NotSupportedException($"The length unit {prefix}METRE is not supported.")
                };
            if (unit.Type == "IFCCONVERSIONBASEDUNIT")
                return unit.Text(2)?.ToUpperInvariant() switch
                {
                    "FOOT" => LengthUnit.Foot,
                    "INCH" => LengthUnit.Inch,
                    var name => throw new NotSupportedException($"The length unit {name} is not supported.")
                };
        }
        return LengthUnit.Metre;
    }

    private static string Name(StepEntity entity) => entity.Text(2) ?? entity.Text(0) ?? string.Empty;

    private IfcNode Node(StepEntity entity, IfcStorey? storey)
    {
        // Fixtures are tested first and become leaves, so nothing below a fixture is visited.
        if (LightFixtureType(entity) is { } type)
            return new IfcNode(entity.Text(0)!, Name(entity), IfcSpatialType.LuminaireWaypoint, Luminaire(entity, type, storey));

        // The indexer throws KeyNotFoundException for an unmapped type. The IfcProject root and
        // the filter below keep such entities from reaching it.
        var spatialType = SpatialTypes[entity.Type];
        // Attribute 9 is the storey's Elevation; without it, the Z of the storey's world placement
        // is used. Either value is then scaled, so 3000 mm gives about 9.84 ft.
        if (spatialType == IfcSpatialType.Level)
            storey = new IfcStorey(Name(entity),
                (entity.Attributes[9] as double? ?? Placement(entity.Ref(5)).Origin.Z) * _feetPerUnit);
        var node = new IfcNode(entity.Text(0)!, Name(entity), spatialType);
        node.Children.AddRange(_children[entity.Id].Select(r => _step[r])
            .OfType<StepEntity>()
            .Where(e => LightFixtureType(e) is not null || SpatialTypes.ContainsKey(e.Type))
            .Select(e => Node(e, storey)));
        return node;
    }

    /// <summary>
    /// A zone lists the spaces grouped in it.
    /// </summary>
    private IfcNode Zone(StepEntity zone)
    {
        // IfcRelAssignsToGroup lists its members at attribute 4 and the group at 6. Only spaces
        // are kept, as new Room leaves, so a space in two zones appears in both.
        var node = new IfcNode(zone.Text(0)!, Name(zone), IfcSpatialType.Zone);
        node.Children.AddRange(_step.OfType("IFCRELASSIGNSTOGROUP")
            .Where(r => r.Ref(6)?.Id == zone.Id)
            .SelectMany(r => r.Refs(4).Select(o => _step[o]))
            .Where(e => e?.Type == "IFCSPACE")
            .Select(e => new IfcNode(e!.Text(0)!, Name(e), IfcSpatialType.Room)));
        return node;
    }

    /// <summary>
    /// IFC2x3 has no IfcLightFixture: a luminaire is an IfcFlowTerminal typed by an IfcLightFixtureType.
    /// </summary>
    private StepEntity? LightFixtureType(StepEntity entity) =>
        entity.Type == "IFCFLOWTERMINAL" && _step[_typeOf.GetValueOrDefault(entity.Id)] is { Type: "IFCLIGHTFIXTURETYPE" } type
            ? type
            : null;

    private IfcLuminaire Luminaire(StepEntity fixture, StepEntity type, IfcStorey? storey)
    {
        // Attribute 5 is the ObjectPlacement. The origin is scaled to feet, but the X axis is a
        // direction and is not scaled.
        var placement = Placement(fixture.Ref(5));
        return new IfcLuminaire(fixture.Text(0)!, Name(fixture), LuminaireType(type), placement.Origin * _feetPerUnit,
            placement.XAxis, storey);
    }

    private IfcLuminaireType LuminaireType(StepEntity type)
    {
        if (!_types.TryGetValue(type.Id, out var luminaireType))
            _types[type.Id] = luminaireType = new IfcLuminaireType(Name(type), Tm32(type.Refs(5)));
        return luminaireType;
    }

    /// <summary>
    /// Single values of the type's property sets whose names are Tm32Parameter members.
    /// </summary>
    private Tm32Parameter Tm32(IEnumerable<StepRef> propertySets)
    {
        var parameter = new Tm32Parameter();
        var properties = propertySets.Select(r => _step[r])
            .Where(s => s?.Type == "IFCPROPERTYSET")
            .SelectMany(s => s!.Refs(4).Select(p => _step[p]))
            .Where(p => p?.Type == "IFCPROPERTYSINGLEVALUE");
        foreach (var property in properties)
        {
            // Attribute 0 is the property name, matched case-sensitively. Unknown names are
            // skipped, and a later property with the same name overwrites an earlier one, even
            // with null.
            if (typeof(Tm32Parameter).GetProperty(property!.Text(0) ?? string.Empty) is { } target)
                target.SetValue(parameter, Convert(property.Attributes[2], target));
        }
        return parameter;
    }

    private object? Convert(object? raw, PropertyInfo target)
    {
        var value = raw is StepTyped typed ? typed.Value : raw;
        var type = Nullable.GetUnderlyingType(target.PropertyType) ?? target.PropertyType;
        // A value that does not fit the target type gives null. Lengths are scaled, so a Width of
        // 600 mm gives 1.9685 ft. Integers round half to even, so 2.5 gives 2. A logical other
        // than T or F gives null.
        return value switch
        {
            double number when type == typeof(double) =>
                Tm32Parameter.LengthProperties.Contains(target.Name) ? number * _feetPerUnit : number,
            double number when type == typeof(int) => (int)Math.Round(number),
            double number when type == typeof(string) => number.ToString(CultureInfo.InvariantCulture),
            StepEnum logical when type == typeof(bool) => logical.Value switch { "T" => true, "F" => false, _ => null },
            string text when type == typeof(string) => text,
            string text when type.IsEnum => Enum.TryParse(type, text, true, out var member) ? member : null,
            _ => null
        };
    }

    /// <summary>
    /// Resolves an IfcLocalPlacement through its PlacementRelTo chain to world coordinates (file
    /// units). An IfcAxis2Placement3D gives Location, Axis (Z) and RefDirection (X, made
    /// perpendicular to Z).
    /// </summary>
    private CoordSys3D Placement(StepRef? reference)
    {
        // Anything other than an IfcLocalPlacement, including a missing ref, ends the chain with a
        // default CoordSys3D.
        if (_step[reference] is not { Type: "IFCLOCALPLACEMENT" } placement)
            return new CoordSys3D();
        // The parent chain (PlacementRelTo, attribute 0) is resolved first so that the local axes
        // at attribute 1 can be mapped into it.
        var parent = Placement(placement.Ref(0));
        if (_step[placement.Ref(1)] is not { } axes)
            return parent;
        // Attribute 1 is Axis, 2 is RefDirection and 0 is Location. When absent, they fall back to
        // Z, X and the origin.
        var z = (Vector(axes.Ref(1)) ?? Vector3D.ZAxis).GetNormalized();
        var direction = Vector(axes.Ref(2)) ?? Vector3D.XAxis;
        // Example: z = (0; 0; 1) and direction = (1; 0; 1) give x = (1; 0; 0). A direction
        // parallel to z leaves a zero vector, which normalises to NaN.
        var x = (direction - direction * z * z).GetNormalized();
        var y = z % x;
        return new CoordSys3D(parent.GetGlobalCoords(Vector(axes.Ref(0)) ?? Vector3D.Zero),
            parent.GetGlobalDir(x), parent.GetGlobalDir(y), parent.GetGlobalDir(z));
    }

    /// <summary>
    /// The coordinates of an IfcCartesianPoint or the ratios of an IfcDirection.
    /// </summary>
    private Vector3D? Vector(StepRef? reference)
    {
        // Attribute 0 holds the list of coordinates or ratios. Non-numbers are skipped and missing
        // entries become 0, so a 2D point gets Z = 0.
        if (_step[reference]?.Attributes[0] is not List<object?> list)
            return null;
        var values = list.OfType<double>().ToArray();
        return new Vector3D(values.ElementAtOrDefault(0), values.ElementAtOrDefault(1), values.ElementAtOrDefault(2));
    }
}

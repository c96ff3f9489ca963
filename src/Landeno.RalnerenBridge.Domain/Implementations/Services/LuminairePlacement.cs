using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Landeno.MathTypes;
using Landeno.RalnerenBridge.Domain.Ifc2x3;

namespace Landeno.RalnerenBridge.Domain.Implementations.Services;

/// <summary>
/// The document changes of one import, inside its transaction. Levels and reference planes are
/// found by name or created once.
/// </summary>
internal sealed class LuminairePlacement(Document document, Dictionary<string, FamilySymbol> symbols, bool freePlaced)
{
    /// <summary>
    /// In feet (about 0.3 mm).
    /// </summary>
    internal const double PositionTolerance = 0.001;

    private readonly Dictionary<string, Level> _levels = Named<Level>(document);
    private readonly Dictionary<string, ReferencePlane> _planes = Named<ReferencePlane>(document);

    public IReadOnlyDictionary<string, FamilySymbol> Symbols => symbols;

    internal static XYZ ToXyz(Vector3D vector) => new(vector.X, vector.Y, vector.Z);

    /// <summary>
    /// Duplicates template under the type's name and sets its TM-32 values; values the family has
    /// no parameter for are a warning.
    /// </summary>
    public void CreateType(FamilySymbol? template, IfcLuminaireType type, StepRunner step)
    {
        if (template is null)
            throw new InvalidOperationException("The document holds no lighting fixture family type to base the luminaire types on.");
        var symbol = (FamilySymbol)template.Duplicate(type.Name);
        var missing = new List<string>();
        Tm32ParameterValues.Apply(symbol, type.Parameter, write: true, missing);
        if (missing.Count > 0)
            step.Warn($"The family {symbol.Family.Name} has no parameter {string.Join(", ", missing)}; luminaire type {type.Name} lacks these values.");
        symbols[type.Name] = symbol;
    }

    public FamilyInstance Place(IfcLuminaire luminaire)
    {
        var symbol = Symbol(luminaire.Type);
        var position = ToXyz(luminaire.Position);
        return freePlaced
            ? document.Create.NewFamilyInstance(position, symbol, LevelOf(luminaire), StructuralType.NonStructural)
            : document.Create.NewFamilyInstance(WorkPlane(position.Z).GetReference(), position, Direction(luminaire), symbol);
    }

    public void Update(FamilyInstance? instance, IfcLuminaire luminaire)
    {
        if (instance is null)
            throw new InvalidOperationException($"{luminaire.Name} is no longer in the document.");
        var symbol = Symbol(luminaire.Type);
        if (instance.Symbol.Id != symbol.Id)
            instance.Symbol = symbol;
        var position = ToXyz(luminaire.Position);
        if (instance.Location is LocationPoint location && location.Point.DistanceTo(position) > PositionTolerance)
            location.Point = position;
    }

    private static Dictionary<string, T> Named<T>(Document document) where T : Element =>
        new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().DistinctBy(e => e.Name).ToDictionary(e => e.Name);

    /// <summary>
    /// The type's TM-32 values are brought up to date before it is used, and it is activated.
    /// </summary>
    private FamilySymbol Symbol(IfcLuminaireType type)
    {
        if (!symbols.TryGetValue(type.Name, out var symbol))
            throw new InvalidOperationException($"The luminaire type {type.Name} is missing.");
        Tm32ParameterValues.Apply(symbol, type.Parameter, write: true);
        if (!symbol.IsActive)
            symbol.Activate();
        return symbol;
    }

    private Level LevelOf(IfcLuminaire luminaire)
    {
        var storey = luminaire.Storey
                     ?? throw new InvalidOperationException($"{luminaire.Name} is on no storey, so it has no level to be placed on.");
        if (!_levels.TryGetValue(storey.Name, out var level))
        {
            level = Level.Create(document, storey.Elevation);
            level.Name = storey.Name;
            _levels[storey.Name] = level;
        }
        return level;
    }

    /// <summary>
    /// A horizontal reference plane at the given height (feet).
    /// </summary>
    private ReferencePlane WorkPlane(double elevation)
    {
        var name = string.Format(CultureInfo.InvariantCulture, "IFC luminaires {0:0.####} ft", elevation);
        if (!_planes.TryGetValue(name, out var plane))
        {
            plane = document.Create.NewReferencePlane(new XYZ(0, 0, elevation), new XYZ(1, 0, elevation), XYZ.BasisY,
                document.ActiveView);
            plane.Name = name;
            _planes[name] = plane;
        }
        return plane;
    }

    /// <summary>
    /// The luminaire's X axis laid into the plane; world X when it points straight up or down.
    /// </summary>
    private static XYZ Direction(IfcLuminaire luminaire)
    {
        var direction = new Vector3D(luminaire.Direction.X, luminaire.Direction.Y, 0);
        return direction.GetLength() < 1e-9 ? XYZ.BasisX : ToXyz(direction.GetNormalized());
    }
}

// Stand-in for the Autodesk Revit API (RevitAPI.dll): families, their types (symbols) and placed
// instances, levels, reference planes and views. Family and FamilySymbol have public constructors
// so a host can fill a document with a loaded family; Revit loads families from .rfa files.
namespace Autodesk.Revit.DB;

/// <summary>
/// The family defines the type parameters that each of its symbols carries.
/// </summary>
public class Family(Document document, string name, BuiltInCategory category,
    IEnumerable<(string Name, StorageType StorageType)> typeParameters) : Element(document, name, category)
{
    internal IReadOnlyList<(string Name, StorageType StorageType)> TypeParameters { get; } = typeParameters.ToList();
}

/// <summary>
/// A family type. A new type starts inactive and must be activated before it is placed.
/// </summary>
public class FamilySymbol : ElementType
{
    public FamilySymbol(Family family, string name) : base(family.Document, name, family.CategoryId)
    {
        Family = family;
        foreach (var (parameterName, storageType) in family.TypeParameters)
            AddParameter(parameterName, storageType);
    }

    public Family Family { get; }

    public bool IsActive { get; private set; }

    public void Activate()
    {
        Document.EnsureModifiable();
        IsActive = true;
    }

    public override ElementType Duplicate(string name)
    {
        Document.EnsureModifiable();
        if (new FilteredElementCollector(Document).OfClass(typeof(FamilySymbol))
            .Any(e => e.Name == name && ((FamilySymbol)e).Family == Family))
            throw new ArgumentException("The name is already in use for this family.", nameof(name));
        var copy = new FamilySymbol(Family, name);
        copy.CopyParameterValues(this);
        return copy;
    }

    internal override Action Capture()
    {
        var isActive = IsActive;
        var restore = base.Capture();
        return () =>
        {
            IsActive = isActive;
            restore();
        };
    }
}

/// <summary>
/// Host is the level for a level-based instance and the reference plane for a work-plane-based one.
/// </summary>
public class FamilyInstance : Element
{
    private FamilySymbol _symbol;

    internal FamilyInstance(FamilySymbol symbol, XYZ point, Element host, ElementId levelId)
        : base(symbol.Document, symbol.Name, symbol.CategoryId)
    {
        _symbol = symbol;
        Host = host;
        LevelId = levelId;
        Location = new LocationPoint(this, point);
    }

    public FamilySymbol Symbol
    {
        get => _symbol;
        set
        {
            Document.EnsureModifiable();
            _symbol = value;
        }
    }

    public Element Host { get; }

    internal override Action Capture()
    {
        var symbol = _symbol;
        var location = (LocationPoint)Location;
        var point = location.Point;
        var restore = base.Capture();
        return () =>
        {
            _symbol = symbol;
            location.Restore(point);
            restore();
        };
    }
}

public abstract class Location;

public class LocationPoint : Location
{
    private readonly Element _element;
    private XYZ _point;

    internal LocationPoint(Element element, XYZ point)
    {
        _element = element;
        _point = point;
    }

    public XYZ Point
    {
        get => _point;
        set
        {
            _element.Document.EnsureModifiable();
            _point = value;
        }
    }

    internal void Restore(XYZ point) => _point = point;
}

public class Level : Element
{
    private Level(Document document, double elevation) : base(document, "Level", null) => Elevation = elevation;

    /// <summary>
    /// In feet.
    /// </summary>
    public double Elevation { get; }

    public static Level Create(Document document, double elevation)
    {
        document.EnsureModifiable();
        return new Level(document, elevation);
    }
}

public class ReferencePlane : Element
{
    internal ReferencePlane(Document document, XYZ bubbleEnd, XYZ freeEnd) : base(document, "Reference Plane", null)
    {
        BubbleEnd = bubbleEnd;
        FreeEnd = freeEnd;
    }

    public XYZ BubbleEnd { get; }

    public XYZ FreeEnd { get; }

    public Reference GetReference() => new(Id);
}

public class Reference
{
    internal Reference(ElementId elementId) => ElementId = elementId;

    public ElementId ElementId { get; }
}

public class View(Document document, string name) : Element(document, name, null);

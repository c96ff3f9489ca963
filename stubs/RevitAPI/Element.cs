// Stand-in for the Autodesk Revit API (RevitAPI.dll): elements, their ids and parameters. Every
// element carries the built-in "IfcGUID" text parameter, as Revit elements do.
using System.Globalization;

namespace Autodesk.Revit.DB;

public abstract class Element
{
    private readonly List<Parameter> _parameters = [];
    private string _name;

    private protected Element(Document document, string name, BuiltInCategory? category)
    {
        Document = document;
        _name = name;
        CategoryId = category;
        AddParameter("IfcGUID", StorageType.String);
        Id = document.Add(this);
    }

    public Document Document { get; }

    public ElementId Id { get; }

    public string Name
    {
        get => _name;
        // Any string is accepted as the new name, with no check on its characters or on names
        // already in use, whereas Revit throws ArgumentException for a name it does not allow.
        set
        {
            Document.EnsureModifiable();
            _name = value;
        }
    }

    public ElementId LevelId { get; private protected set; } = ElementId.InvalidElementId;

    public Location Location { get; private protected set; }

    public Parameter LookupParameter(string name) => _parameters.Find(p => p.Name == name);

    internal BuiltInCategory? CategoryId { get; }

    private protected void AddParameter(string name, StorageType storageType) =>
        _parameters.Add(new Parameter(this, name, storageType));

    private protected void CopyParameterValues(Element source)
    {
        foreach (var parameter in _parameters)
            parameter.Value = source.LookupParameter(parameter.Name)?.Value;
    }

    /// <summary>
    /// Records the element's state; the returned action puts it back (transaction rollback).
    /// </summary>
    internal virtual Action Capture()
    {
        var name = _name;
        var values = _parameters.Select(p => (p, p.Value)).ToList();
        return () =>
        {
            _name = name;
            foreach (var (parameter, value) in values)
                parameter.Value = value;
        };
    }
}

public abstract class ElementType : Element
{
    private protected ElementType(Document document, string name, BuiltInCategory? category)
        : base(document, name, category)
    {
    }

    public abstract ElementType Duplicate(string name);
}

public class ElementId(long id) : IEquatable<ElementId>
{
    public static ElementId InvalidElementId { get; } = new(-1);

    public long Value { get; } = id;

    public bool Equals(ElementId other) => other is not null && other.Value == Value;

    public override bool Equals(object obj) => Equals(obj as ElementId);

    public override int GetHashCode() => Value.GetHashCode();

    public static bool operator ==(ElementId left, ElementId right) => left?.Value == right?.Value;

    public static bool operator !=(ElementId left, ElementId right) => !(left == right);

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}

public enum StorageType
{
    Integer = 1,
    Double = 2,
    String = 3
}

/// <summary>
/// Set returns false when the value does not fit the storage type; lengths are in feet.
/// </summary>
public class Parameter
{
    private readonly Element _element;

    internal Parameter(Element element, string name, StorageType storageType)
    {
        _element = element;
        Name = name;
        StorageType = storageType;
    }

    public StorageType StorageType { get; }

    public bool HasValue => Value is not null;

    internal string Name { get; }

    internal object Value { get; set; }

    public string AsString() => Value as string;

    public double AsDouble() => Value is double value ? value : 0;

    public int AsInteger() => Value is int value ? value : 0;

    public bool Set(string value) => Store(StorageType.String, value);

    public bool Set(double value) => Store(StorageType.Double, value);

    public bool Set(int value) => Store(StorageType.Integer, value);

    private bool Store(StorageType storageType, object value)
    {
        // Nothing stops a write to a read-only parameter: this stub's parameters have no read-only
        // state, whereas Revit's Set throws InvalidOperationException for a read-only parameter.
        _element.Document.EnsureModifiable();
        if (storageType != StorageType)
            return false;
        Value = value;
        return true;
    }
}

public class XYZ(double x, double y, double z)
{
    public static XYZ BasisX { get; } = new(1, 0, 0);

    public static XYZ BasisY { get; } = new(0, 1, 0);

    public double X { get; } = x;

    public double Y { get; } = y;

    public double Z { get; } = z;

    public double DistanceTo(XYZ source) =>
        Math.Sqrt((X - source.X) * (X - source.X) + (Y - source.Y) * (Y - source.Y) + (Z - source.Z) * (Z - source.Z));

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
}

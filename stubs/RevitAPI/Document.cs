// Stand-in for the Autodesk Revit API (RevitAPI.dll): an in-memory project document. Elements are
// changed only inside a transaction; a rollback restores every element as it was at Start.
namespace Autodesk.Revit.DB;

/// <summary>
/// Returns only the id it was given, while Revit's Delete also lists the ids of the dependent
/// elements it deletes along with that element.
/// </summary>
public class Document
{
    private readonly SortedDictionary<long, Element> _elements = [];
    private long _nextId = 1;
    private List<(Element Element, Action Restore)> _snapshot;

    public Document(bool isFamilyDocument = false)
    {
        IsFamilyDocument = isFamilyDocument;
        Create = new Creation.Document(this);
    }

    public bool IsFamilyDocument { get; }

    public bool IsModifiable => _snapshot is not null;

    public Creation.Document Create { get; }

    public View ActiveView { get; set; }

    public Element GetElement(ElementId id) => _elements.GetValueOrDefault(id.Value);

    public ICollection<ElementId> Delete(ElementId elementId)
    {
        EnsureModifiable();
        if (!_elements.Remove(elementId.Value))
            throw new ArgumentException("The element is not in the document.", nameof(elementId));
        return [elementId];
    }

    internal IEnumerable<Element> Elements => _elements.Values;

    internal ElementId Add(Element element)
    {
        var id = new ElementId(_nextId++);
        _elements.Add(id.Value, element);
        return id;
    }

    internal void EnsureModifiable()
    {
        if (!IsModifiable)
            throw new InvalidOperationException("Modifying the document is forbidden outside a transaction.");
    }

    internal void BeginTransaction()
    {
        if (IsModifiable)
            throw new InvalidOperationException("A transaction is already open in this document.");
        _snapshot = _elements.Values.Select(e => (e, e.Capture())).ToList();
    }

    internal void EndTransaction(bool commit)
    {
        if (!commit)
        {
            _elements.Clear();
            foreach (var (element, restore) in _snapshot)
            {
                _elements.Add(element.Id.Value, element);
                restore();
            }
        }
        _snapshot = null;
    }
}

public enum TransactionStatus
{
    Uninitialized = 0,
    Started = 1,
    RolledBack = 2,
    Committed = 3
}

/// <summary>
/// Disposing a started transaction rolls it back.
/// </summary>
public class Transaction(Document document, string name) : IDisposable
{
    private TransactionStatus _status = TransactionStatus.Uninitialized;

    public string GetName() => name;

    public TransactionStatus GetStatus() => _status;

    public TransactionStatus Start()
    {
        document.BeginTransaction();
        return _status = TransactionStatus.Started;
    }

    public TransactionStatus Commit() => End(TransactionStatus.Committed);

    public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

    public void Dispose()
    {
        if (_status == TransactionStatus.Started)
            RollBack();
    }

    private TransactionStatus End(TransactionStatus status)
    {
        if (_status != TransactionStatus.Started)
            throw new InvalidOperationException("The transaction has not been started.");
        document.EndTransaction(status == TransactionStatus.Committed);
        return _status = status;
    }
}

public class FilteredElementCollector(Document document) : IEnumerable<Element>
{
    private readonly List<Func<Element, bool>> _filters = [];

    public FilteredElementCollector OfClass(Type type)
    {
        _filters.Add(type.IsInstanceOfType);
        return this;
    }

    public FilteredElementCollector OfCategory(BuiltInCategory category)
    {
        _filters.Add(e => e.CategoryId == category);
        return this;
    }

    /// <summary>
    /// With no OfClass or OfCategory call, this stub yields every element in the document; Revit
    /// instead throws when a collector that has no filter is iterated.
    /// </summary>
    public IEnumerator<Element> GetEnumerator() =>
        document.Elements.Where(e => _filters.All(f => f(e))).ToList().GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}

public class ElementSet;

public class CategorySet;

public enum BuiltInCategory
{
    OST_LightingFixtures = -2001120
}

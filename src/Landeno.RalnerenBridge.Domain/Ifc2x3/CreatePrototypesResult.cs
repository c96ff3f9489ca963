using Autodesk.Revit.DB;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;

namespace Landeno.RalnerenBridge.Domain.Ifc2x3;

internal sealed record LuminairePrototype(IfcLuminaire Luminaire, IfcElementStatus Status, ElementId? ExistingId);

internal sealed record RemovedLuminaire(ElementId Id, string Name);

/// <summary>
/// An IFC file compared with the open document: the tree to show, and what Import does. Each
/// luminaire type to create, each luminaire to place or update and each one to remove is one
/// progress step; unchanged luminaires take none.
/// </summary>
public class CreatePrototypesResult
{
    internal CreatePrototypesResult(IfcTreeModel treeModel, IReadOnlyList<IfcLuminaireType> typesToCreate,
        IReadOnlyList<LuminairePrototype> luminaires, IReadOnlyList<RemovedLuminaire> removed)
    {
        TreeModel = treeModel;
        TypesToCreate = typesToCreate;
        Luminaires = luminaires;
        Removed = removed;
    }

    public IfcTreeModel TreeModel { get; }

    public int ProgressSteps =>
        TypesToCreate.Count + Luminaires.Count(l => l.Status != IfcElementStatus.Unchanged) + Removed.Count;

    internal IReadOnlyList<IfcLuminaireType> TypesToCreate { get; }

    internal IReadOnlyList<LuminairePrototype> Luminaires { get; }

    internal IReadOnlyList<RemovedLuminaire> Removed { get; }
}

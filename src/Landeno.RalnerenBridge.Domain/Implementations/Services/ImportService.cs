using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Domain.Implementations.Services;

/// <summary>
/// Brings the luminaires of an IFC file into the open Revit document. A luminaire imported before
/// carries its GlobalId in the IfcGUID parameter; luminaire types are lighting fixture family
/// types named as the IFC types, duplicated from a lighting fixture type the document holds.
/// </summary>
public class ImportService
{
    private const string GlobalIdParameter = "IfcGUID";

    private readonly ILogger<ImportService> _logger;

    /// <param name="loggerFactory">For this service's log.</param>
    /// <param name="tracking">The session's usage record; the caller sets its import fields.</param>
    public ImportService(ILoggerFactory loggerFactory, RalnerenBridgeForRevitTrackingModelV1 tracking)
    {
        _logger = loggerFactory.CreateLogger<ImportService>();
    }

    /// <summary>
    /// Reads the file and compares it with the active document: each luminaire of the file is
    /// New, Updated (type, position or TM-32 values differ) or Unchanged; each imported luminaire
    /// of the document that the file no longer holds is Deleted and shown under its level.
    /// </summary>
    public CreatePrototypesResult CreatePrototypes(ExternalCommandData data, FileInfo ifcFile)
    {
        _logger.MethodCalled();
        var document = data.Application.ActiveUIDocument.Document;
        var (project, unit) = IfcFileReader.Read(ifcFile);
        var symbols = LuminaireSymbols(document);
        var imported = ImportedLuminaires(document);

        var luminaires = project.Descendants().Select(n => n.Luminaire).OfType<IfcLuminaire>()
            .Select(l => Compare(l, imported.GetValueOrDefault(l.GlobalId)))
            .ToList();
        var typesToCreate = luminaires.Select(l => l.Luminaire.Type).DistinctBy(t => t.Name)
            .Where(t => !symbols.ContainsKey(t.Name))
            .ToList();
        var inFile = luminaires.Select(l => l.Luminaire.GlobalId).ToHashSet();
        var removed = imported.Where(i => !inFile.Contains(i.Key)).ToList();

        var levels = new Dictionary<string, IfcTreeModel>();
        var statuses = luminaires.ToDictionary(l => l.Luminaire.GlobalId, l => l.Status);
        IfcTreeModel Tree(IfcNode node)
        {
            var model = new IfcTreeModel
            {
                Content = node.Luminaire is { } luminaire ? $"{luminaire.Name} ({luminaire.Type.Name})" : node.Name,
                Status = node.Luminaire is null ? IfcElementStatus.Unchanged : statuses[node.GlobalId],
                SpatialType = node.SpatialType,
                Tm32Parameter = node.Luminaire?.Type.Parameter,
                LengthUnit = unit
            };
            if (node.SpatialType == IfcSpatialType.Level)
                levels.TryAdd(node.Name, model);
            foreach (var child in node.Children)
                model.TreeItem[ToGuid(child.GlobalId)] = Tree(child);
            return model;
        }

        var projectModel = Tree(project);
        foreach (var (globalId, instance) in removed)
        {
            var parent = document.GetElement(instance.LevelId) is { } level ? levels.GetValueOrDefault(level.Name) : null;
            (parent ?? projectModel).TreeItem[ToGuid(globalId)] = new IfcTreeModel
            {
                Content = instance.Symbol.Name,
                Status = IfcElementStatus.Deleted,
                SpatialType = IfcSpatialType.LuminaireWaypoint,
                LengthUnit = unit
            };
        }
        var tree = new IfcTreeModel { Content = ifcFile.Name, LengthUnit = unit };
        tree.TreeItem[ToGuid(project.GlobalId)] = projectModel;

        _logger.MethodFinished();
        return new CreatePrototypesResult(tree, typesToCreate, luminaires,
            removed.Select(r => new RemovedLuminaire(r.Value.Id, r.Value.Symbol.Name)).ToList());
    }

    /// <summary>
    /// Applies a CreatePrototypes result in one transaction: creates the luminaire types, places
    /// the new luminaires (free placed on their storey's level, or hosted on a horizontal reference
    /// plane at their height), updates the changed ones and removes the deleted ones. One tick per
    /// step; a failed step is reported and counted, and the import goes on. A cancel rolls
    /// everything back and throws OperationCanceledException.
    /// </summary>
    public void Import(ExternalCommandData data, IProgress<ProgressEvent> progress, CreatePrototypesResult result,
        bool freePlaced, ImportStatistics statistics, CancellationToken cancellationToken)
    {
        _logger.MethodCalled();
        var document = data.Application.ActiveUIDocument.Document;
        var added = result.Luminaires.Where(l => l.Status == IfcElementStatus.New).ToList();
        var changed = result.Luminaires.Where(l => l.Status == IfcElementStatus.Updated).ToList();
        statistics.FamiliesTotal = result.TypesToCreate.Count;
        statistics.InstancesTotal = added.Count;
        statistics.UpdatedTotal = changed.Count;
        statistics.RemovedTotal = result.Removed.Count;
        progress.Report(new ProgressReport(
            $"Importing {result.Luminaires.Count} luminaires, {(freePlaced ? "free placed" : "hosted on work planes")}.",
            ProgressMessageStatus.Initialization));

        using var transaction = new Transaction(document, "Import IFC luminaires");
        transaction.Start();
        try
        {
            var placement = new LuminairePlacement(document, LuminaireSymbols(document), freePlaced);
            // The earliest lighting fixture type: the document's own, not one an import made from it.
            var template = placement.Symbols.Values.FirstOrDefault();
            var step = new StepRunner(progress, statistics, _logger, cancellationToken);

            step.Phase("Creating luminaire types", result.TypesToCreate.Count);
            foreach (var type in result.TypesToCreate)
                if (step.Run($"Created luminaire type {type.Name}", $"Could not create luminaire type {type.Name}",
                        () => placement.CreateType(template, type, step)))
                    statistics.FamiliesCreated++;

            step.Phase("Placing luminaires", added.Count);
            foreach (var luminaire in added.Select(l => l.Luminaire))
                if (step.Run($"Placed {luminaire.Name}", $"Could not place {luminaire.Name}", () =>
                    {
                        var instance = placement.Place(luminaire);
                        instance.LookupParameter(GlobalIdParameter).Set(luminaire.GlobalId);
                    }))
                    statistics.InstancesPlaced++;

            step.Phase("Updating luminaires", changed.Count);
            foreach (var prototype in changed)
                if (step.Run($"Updated {prototype.Luminaire.Name}", $"Could not update {prototype.Luminaire.Name}",
                        () => placement.Update((FamilyInstance?)document.GetElement(prototype.ExistingId!), prototype.Luminaire)))
                    statistics.UpdatedSuccess++;

            step.Phase("Removing luminaires", result.Removed.Count);
            foreach (var removed in result.Removed)
                if (step.Run($"Removed {removed.Name}", $"Could not remove {removed.Name}",
                        () => document.Delete(removed.Id)))
                    statistics.RemovedSuccess++;

            foreach (var prototype in result.Luminaires.Where(l => l.Status == IfcElementStatus.Unchanged))
                progress.Report(new ProgressReport($"{prototype.Luminaire.Name} is unchanged", ProgressMessageStatus.Skipped));

            transaction.Commit();
        }
        catch (OperationCanceledException)
        {
            transaction.RollBack();
            throw;
        }
        _logger.MethodFinished();
    }

    private static Guid ToGuid(string globalId) =>
        IfcFileReader.TryToGuid(globalId, out var guid) ? guid : throw new FormatException($"{globalId} is not an IFC GlobalId.");

    private LuminairePrototype Compare(IfcLuminaire luminaire, FamilyInstance? instance)
    {
        var status = instance is null ? IfcElementStatus.New
            : instance.Symbol.Name != luminaire.Type.Name
              || instance.Location is LocationPoint location && location.Point.DistanceTo(LuminairePlacement.ToXyz(luminaire.Position)) > LuminairePlacement.PositionTolerance
              || Tm32ParameterValues.Apply(instance.Symbol, luminaire.Type.Parameter, write: false)
                ? IfcElementStatus.Updated
                : IfcElementStatus.Unchanged;
        return new LuminairePrototype(luminaire, status, instance?.Id);
    }

    /// <summary>
    /// Lighting fixture family types by name (the first of a name wins).
    /// </summary>
    private static Dictionary<string, FamilySymbol> LuminaireSymbols(Document document) =>
        new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_LightingFixtures)
            .Cast<FamilySymbol>()
            .DistinctBy(s => s.Name)
            .ToDictionary(s => s.Name);

    /// <summary>
    /// Lighting fixtures whose IfcGUID holds a GlobalId, by GlobalId.
    /// </summary>
    private static Dictionary<string, FamilyInstance> ImportedLuminaires(Document document) =>
        new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_LightingFixtures)
            .Cast<FamilyInstance>()
            .Select(i => (Instance: i, GlobalId: i.LookupParameter(GlobalIdParameter)?.AsString()))
            .Where(p => IfcFileReader.TryToGuid(p.GlobalId, out _))
            .DistinctBy(p => p.GlobalId)
            .ToDictionary(p => p.GlobalId!, p => p.Instance);
}

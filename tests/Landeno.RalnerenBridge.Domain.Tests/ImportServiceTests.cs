/*
 * CreatePrototypes reads an IFC file into a tree of spatial nodes and luminaires, and Import takes
 * that same result and writes types and instances into the Document made for each test. xUnit
 * builds a new instance per test, so each test starts with an empty document, no events and its
 * own service. Progress events reach _events through Recorder, and ImportStatistics gathers the
 * counts that the asserts read.
 */
using System.Text.RegularExpressions;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Domain.Abstractions.Enums;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Domain.Ifc2x3.Enums;
using Landeno.RalnerenBridge.Domain.Implementations.Services;
using Microsoft.Extensions.Logging.Abstractions;

namespace Landeno.RalnerenBridge.Domain.Tests;

/// <summary>
/// office.ifc (millimetres): building A, turned by 90 degrees, with a ground floor (Office 101:
/// L1, L2, L4; Office 102: L3) and a first floor at 3500 (Meeting 201: L5), all at 2600 above
/// their floor; L1-L3 are of type Downlight DL-200, L4 and L5 of type Linear LN-1200. The luminaires
/// are IfcFlowTerminals typed by IfcLightFixtureTypes, as IFC2x3 writes them; the air terminal A1 in
/// Meeting 201 is not a luminaire.
/// </summary>
public class ImportServiceTests
{
    /// <summary>
    /// This is the exact number of millimetres per foot, and lengths read back from the document
    /// are in feet, so 2600 mm becomes 2600 / 304.8, about 8.53 ft.
    /// </summary>
    private const double MmPerFoot = 304.8;
    private readonly Document _document = new();
    private readonly ExternalCommandData _data;
    private readonly List<ProgressEvent> _events = [];

    // The import does not use the tracking model; ImportViewModel sets its import fields.
    private readonly ImportService _service = new(NullLoggerFactory.Instance, null!);

    public ImportServiceTests() =>
        _data = new ExternalCommandData(new UIApplication(new Application(), new UIDocument(_document)));

    [Theory]
    [InlineData("IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.)", LengthUnit.Millimetre, 200 / MmPerFoot)]
    [InlineData("IFCSIUNIT(*,.LENGTHUNIT.,$,.METRE.)", LengthUnit.Metre, 200 / 0.3048)]
    [InlineData("IFCCONVERSIONBASEDUNIT(*,.LENGTHUNIT.,'FOOT',$)", LengthUnit.Foot, 200.0)]
    public void Reading_gives_the_spatial_tree_and_the_TM32_values_in_feet(string unitEntity, LengthUnit unit, double diameter)
    {
        // The file's millimetre unit is swapped for the given one, so the same number 200 in the
        // file reads as 200 mm, 200 m or 200 ft. In feet these are 0.656, 656.17 and 200.
        var result = _service.CreatePrototypes(_data, File(t => t.Replace("IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.)", unitEntity)));

        // The project is the single root. Its first child is the site, whose single child is the
        // building, and its last child is the zone that holds rooms from both floors.
        var project = Assert.Single(result.TreeModel.TreeItem).Value;
        Assert.Equal(["Site", "Daylight zone"], Contents(project));
        var building = Assert.Single(project.TreeItem.Values.First().TreeItem).Value;
        Assert.Equal(["Ground floor", "First floor"], Contents(building));
        var ground = building.TreeItem.Values.First();
        Assert.Equal(["Office 101", "Office 102"], Contents(ground));
        Assert.Equal(["L1 (Downlight DL-200)", "L2 (Downlight DL-200)", "L4 (Linear LN-1200)"], Contents(ground.TreeItem.Values.First()));
        Assert.Equal(["Office 101", "Meeting 201"], Contents(project.TreeItem.Values.Last()));
        Assert.Equal(
            [IfcSpatialType.Project, IfcSpatialType.Building, IfcSpatialType.Level, IfcSpatialType.Room, IfcSpatialType.Zone],
            new[] { project, building, ground, ground.TreeItem.Values.First(), project.TreeItem.Values.Last() }.Select(n => n.SpatialType));

        // Luminaires walks the tree depth first, so index 0 is L1 and index 2 is L4, the third
        // luminaire of Office 101.
        var luminaires = Luminaires(result.TreeModel).ToList();
        Assert.Equal(5, luminaires.Count);
        Assert.All(luminaires, l => Assert.Equal((IfcElementStatus.New, unit), (l.Status, l.LengthUnit)));
        var downlight = luminaires[0].Tm32Parameter!;
        Assert.Equal(diameter, downlight.Diameter!.Value, 9);
        Assert.Equal(("DL-200 \u00e9clat", 3000, 18.5, 90, true, MountingType.Recessed),
            (downlight.ProductName, downlight.CorrelatedColorTemperature, downlight.RatedInputPower, downlight.ColorRenderingIndex,
                downlight.Dimmable, downlight.MountingType));
        Assert.Equal((false, 2), (luminaires[2].Tm32Parameter!.Dimmable, luminaires[2].Tm32Parameter!.NumberOfLightOutputs));
        // Seven steps match the two types and five luminaires that Import later creates.
        Assert.Equal(7, result.ProgressSteps);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Importing_into_a_document_without_luminaires_creates_the_types_and_places_each_luminaire(bool freePlaced)
    {
        LoadLuminaireFamily();
        var statistics = new ImportStatistics();

        var result = Import(File(), freePlaced, statistics);

        // Every step announced by CreatePrototypes must be ticked exactly once during Import.
        Assert.Equal(result.ProgressSteps, _events.OfType<ProgressTick>().Sum(t => t.Count));
        // Two types plus five placed luminaires make the seven successes.
        Assert.Equal((2, 2, 5, 5, 7, 0, 0), (statistics.FamiliesCreated, statistics.FamiliesTotal, statistics.InstancesPlaced,
            statistics.InstancesTotal, statistics.TotalSuccessful, statistics.TotalFailed, statistics.TotalWarnings));
        Assert.Contains("Luminaires placed: 5 of 5", Summary(statistics));
        Assert.Equal(["Downlight DL-200", "Downlight DL-200", "Downlight DL-200", "Linear LN-1200", "Linear LN-1200"],
            new[] { "L1", "L2", "L3", "L4", "L5" }.Select(n => Luminaire(n)!.Symbol.Name));
        Assert.Equal(1200 / MmPerFoot, Luminaire("L4")!.Symbol.LookupParameter("Length").AsDouble(), 9);
        // A false value is written too: the new type's parameter had none.
        var dimmable = Luminaire("L4")!.Symbol.LookupParameter("Dimmable");
        Assert.Equal((true, 0), (dimmable.HasValue, dimmable.AsInteger()));
        // Turned building: its local (2000, 3000) lies at world (10000 - 3000, 5000 + 2000).
        AssertAt(Luminaire("L1")!, 7000, 7000, 2600);
        // Its height is the first floor's 3500 plus the 2600 above it, giving 6100 mm.
        AssertAt(Luminaire("L5")!, 7000, 8000, 6100);
        // Free-placed luminaires are hosted by the level of their floor, and all others by a
        // reference plane at the luminaire's height.
        if (freePlaced)
            Assert.Equal([("Ground floor", 0), ("First floor", 3500 / MmPerFoot)],
                new[] { "L1", "L5" }.Select(n => (Luminaire(n)!.Host as Level)!).Select(l => (l.Name, l.Elevation)));
        else
        {
            Assert.Equal(2600 / MmPerFoot, ((ReferencePlane)Luminaire("L1")!.Host).BubbleEnd.Z, 9);
            Assert.Equal(6100 / MmPerFoot, ((ReferencePlane)Luminaire("L5")!.Host).BubbleEnd.Z, 9);
        }
    }

    [Fact]
    public void Importing_a_changed_file_updates_removes_and_keeps_the_luminaires_imported_before()
    {
        LoadLuminaireFamily();
        Import(File(), true, new ImportStatistics());
        // The edits drop one flow terminal, move one placement from local x 2000 to 2500, move one
        // entity reference from one list to another and lower a power value from 36 to 32.
        var changed = File(t => Regex.Replace(t, "#140=IFCFLOWTERMINAL[^;]*;", "")
            .Replace("((2000.,3000.,2600.))", "((2500.,3000.,2600.))")
            .Replace("(#100,#110,#120),#200", "(#100,#110),#200")
            .Replace("(#130,#140),#220", "(#120,#130),#220")
            .Replace("IFCPOWERMEASURE(36.)", "IFCPOWERMEASURE(32.)"));
        var statistics = new ImportStatistics();

        var result = Import(changed, true, statistics);

        // The moved, retyped and re-powered luminaires show as Updated and the untouched one as
        // Unchanged. The removed luminaire stays in the tree as a Deleted node that carries only
        // its type name.
        Assert.Equal(
            [
                ("L1 (Downlight DL-200)", IfcElementStatus.Updated), ("L2 (Downlight DL-200)", IfcElementStatus.Unchanged),
                ("L4 (Linear LN-1200)", IfcElementStatus.Updated), ("L3 (Linear LN-1200)", IfcElementStatus.Updated),
                ("Linear LN-1200", IfcElementStatus.Deleted)
            ],
            Luminaires(result.TreeModel).Select(l => (l.Content, l.Status)));
        // No types or luminaires are new, so the placement totals are zero, while three updates
        // and one removal succeed.
        Assert.Equal((3, 3, 1, 1, 0, 0), (statistics.UpdatedSuccess, statistics.UpdatedTotal, statistics.RemovedSuccess,
            statistics.RemovedTotal, statistics.InstancesTotal, statistics.FamiliesTotal));
        // A move of 500 mm in local x is a move of 500 mm in world y: (10000 - 3000, 5000 + 2500).
        AssertAt(Luminaire("L1")!, 7000, 7500, 2600);
        Assert.Equal("Linear LN-1200", Luminaire("L3")!.Symbol.Name);
        Assert.Equal(32, Luminaire("L4")!.Symbol.LookupParameter("RatedInputPower").AsDouble());
        Assert.Null(Luminaire("L5"));
        // Once the document matches the file, a second read finds no steps left to take.
        Assert.Equal(0, _service.CreatePrototypes(_data, changed).ProgressSteps);
    }

    [Fact]
    public void Cancelling_rolls_the_document_back_and_throws()
    {
        LoadLuminaireFamily();
        using var cancellation = new CancellationTokenSource();
        // The prototypes are read before anything can cancel, because only Import receives the
        // token and the recorder.
        var result = _service.CreatePrototypes(_data, File());
        // The recorder cancels at the first progress tick, so cancellation arrives while Import is
        // running.
        var progress = new Recorder(e =>
        {
            if (e is ProgressTick)
                cancellation.Cancel();
        });

        Assert.Throws<OperationCanceledException>(() =>
            _service.Import(_data, progress, result, true, new ImportStatistics(), cancellation.Token));

        // Only the family and type loaded above remain, because everything Import wrote was rolled
        // back.
        Assert.Equal(["Generic luminaire", "Generic luminaire"], new FilteredElementCollector(_document).Select(e => e.Name));
        // No transaction is left open after the throw.
        Assert.False(_document.IsModifiable);
    }

    [Fact]
    public void Without_a_lighting_fixture_family_every_type_and_luminaire_fails_and_is_counted()
    {
        var statistics = new ImportStatistics();

        Import(File(), true, statistics);

        // Both types and all five luminaires fail, making seven failures, and each one gives one
        // error report.
        Assert.Equal((0, 2, 0, 5, 0, 7), (statistics.FamiliesCreated, statistics.FamiliesTotal, statistics.InstancesPlaced,
            statistics.InstancesTotal, statistics.TotalSuccessful, statistics.TotalFailed));
        Assert.Equal(7, _events.OfType<ProgressReport>().Count(r => r.Status == ProgressMessageStatus.Error));
        Assert.Empty(new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance)));
    }

    /// <summary>
    /// A lighting fixture family with the TM-32 type parameters, as a project would load it.
    /// </summary>
    private void LoadLuminaireFamily()
    {
        // Each TM-32 property becomes a type parameter. Nullable types are unwrapped, doubles are
        // stored as doubles, ints and bools as integers and everything else as strings, so a bool
        // false is written as 0.
        var parameters = typeof(Tm32Parameter).GetProperties().Select(p =>
            (p.Name, (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType) switch
            {
                var t when t == typeof(double) => StorageType.Double,
                var t when t == typeof(int) || t == typeof(bool) => StorageType.Integer,
                _ => StorageType.String
            }));
        // The family and its symbol are both named Generic luminaire, and these are the two
        // elements the cancel test expects to remain.
        _ = new FamilySymbol(new Family(_document, "Generic luminaire", BuiltInCategory.OST_LightingFixtures, parameters),
            "Generic luminaire");
    }

    /// <summary>
    /// With no change the shared office.ifc is read as it is. Otherwise the changed text goes to a
    /// new temporary file with a GUID name, so no test writes over the source or another test's
    /// file.
    /// </summary>
    private static FileInfo File(Func<string, string>? change = null)
    {
        if (change is null)
            return new FileInfo("office.ifc");
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.ifc");
        System.IO.File.WriteAllText(path, change(System.IO.File.ReadAllText("office.ifc")));
        return new FileInfo(path);
    }

    private CreatePrototypesResult Import(FileInfo file, bool freePlaced, ImportStatistics statistics)
    {
        var result = _service.CreatePrototypes(_data, file);
        // The result from CreatePrototypes is passed unchanged to Import, and events are appended
        // to _events in the order they are reported.
        _service.Import(_data, new Recorder(_events.Add), result, freePlaced, statistics, CancellationToken.None);
        return result;
    }

    /// <summary>
    /// The name is matched against the IfcGUID parameter, where "L1" gives "1LumL1" padded with
    /// zeros to 22 characters. SingleOrDefault gives null when the luminaire is gone and throws on
    /// duplicates.
    /// </summary>
    private FamilyInstance? Luminaire(string name) =>
        new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
            .SingleOrDefault(i => i.LookupParameter("IfcGUID").AsString() == $"1Lum{name}".PadRight(22, '0'));

    /// <summary>
    /// Expected coordinates are given in millimetres and converted to feet before the distance
    /// check.
    /// </summary>
    private static void AssertAt(FamilyInstance instance, double x, double y, double z) =>
        Assert.True(((LocationPoint)instance.Location).Point.DistanceTo(new XYZ(x / MmPerFoot, y / MmPerFoot, z / MmPerFoot)) < 1e-9);

    /// <summary>
    /// The collected counts are formatted with zero elapsed time, so only the counts show in the
    /// text.
    /// </summary>
    private static string Summary(ImportStatistics s) => ImportLogger.CreateFinalSummary(TimeSpan.Zero, s.TotalSuccessful,
        s.TotalFailed, s.TotalWarnings, s.RemovedSuccess, s.RemovedTotal, s.UpdatedSuccess, s.UpdatedTotal, s.FamiliesCreated,
        s.FamiliesTotal, s.InstancesPlaced, s.InstancesTotal);

    private static IEnumerable<string> Contents(IfcTreeModel node) => node.TreeItem.Values.Select(n => n.Content);

    /// <summary>
    /// Each node is placed before its descendants, which gives a depth-first pre-order, and only
    /// luminaire nodes are kept.
    /// </summary>
    private static IEnumerable<IfcTreeModel> Luminaires(IfcTreeModel node) =>
        node.TreeItem.Values.SelectMany(n => Luminaires(n).Prepend(n)).Where(n => n.SpatialType == IfcSpatialType.LuminaireWaypoint);

    /// <summary>
    /// Each event is reported synchronously on the calling thread, unlike Progress&lt;T&gt;, which
    /// posts to a synchronisation context, so the asserts see every event as soon as Import
    /// returns.
    /// </summary>
    private sealed class Recorder(Action<ProgressEvent> report) : IProgress<ProgressEvent>
    {
        public void Report(ProgressEvent value) => report(value);
    }
}

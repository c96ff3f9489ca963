// Stand-in for the Autodesk Revit API (RevitAPIUI.dll): external commands and the UI objects
// Revit hands them. Public constructors let a host outside Revit build them.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public enum Result
{
    Failed = -1,
    Succeeded = 0
}

public interface IExternalCommand
{
    Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
}

public interface IExternalCommandAvailability
{
    bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
}

public class ExternalCommandData(UIApplication application)
{
    public UIApplication Application { get; set; } = application;
}

/// <summary>
/// ActiveUIDocument is null when no document is open.
/// </summary>
public class UIApplication(ApplicationServices.Application application, UIDocument activeUIDocument = null)
{
    public ApplicationServices.Application Application { get; } = application;
    public UIDocument ActiveUIDocument { get; } = activeUIDocument;
}

public class UIDocument(Document document)
{
    public Document Document { get; } = document;
}

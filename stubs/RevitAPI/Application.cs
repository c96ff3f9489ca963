// Stand-in for the Autodesk Revit API (RevitAPI.dll): the Revit session; its version figures are
// fixed at construction.
namespace Autodesk.Revit.ApplicationServices;

public class Application
{
    public string VersionNumber { get; init; } = "2025";
    public string SubVersionNumber { get; init; } = "2025.0";
    public string VersionBuild { get; init; } = "25.0.2.419";
    public string VersionName { get; init; } = "Autodesk Revit 2025";
}

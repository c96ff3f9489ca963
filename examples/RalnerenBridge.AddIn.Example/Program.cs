// Does Revit's part for the add-in: builds the command data from the Revit API stand-in (a project
// document holding one lighting-fixture family), asks GuiLauncher whether the command is offered,
// then runs it as Revit would. It builds everywhere and runs on Windows only (WPF); the startup
// gate stops it unless a real licence is held.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Landeno.RalnerenBridge.Application.Gui;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        var document = new Document();
        new FamilySymbol(new Family(document, "Luminaire", BuiltInCategory.OST_LightingFixtures, []), "Luminaire");
        var application = new UIApplication(new Autodesk.Revit.ApplicationServices.Application(), new UIDocument(document));

        var launcher = new GuiLauncher();
        Console.WriteLine($"Offered in a project document: {launcher.IsCommandAvailable(application, new CategorySet())}");
        Console.WriteLine($"Offered in a family document: {launcher.IsCommandAvailable(new UIApplication(new Autodesk.Revit.ApplicationServices.Application(), new UIDocument(new Document(isFamilyDocument: true))), new CategorySet())}");

        var message = string.Empty;
        var result = launcher.Execute(new ExternalCommandData(application), ref message, new ElementSet());
        Console.WriteLine($"Command result: {result} {message}");
    }
}

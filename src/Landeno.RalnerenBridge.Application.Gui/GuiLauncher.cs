using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Landeno.RalnerenBridge.Application.Gui.Services;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.DependencyInjection;

namespace Landeno.RalnerenBridge.Application.Gui;

/// <summary>
/// Main entry point for the RalneRen for Autodesk Revit bridge operation.
/// This is referenced by Revit/Autodesk as an external command.
/// </summary>
[Transaction(TransactionMode.Manual)]
public class GuiLauncher : IExternalCommand, IExternalCommandAvailability
{
    /// <summary>
    /// Executes the main RalneRen for Autodesk™ Revit application
    /// </summary>
    /// <param name="commandData">Revit application object</param>
    /// <param name="message">Message, which will be displayed after command is done</param>
    /// <returns>Revit command result</returns>
    public Result Execute(ExternalCommandData commandData,
        ref string message,
        ElementSet elements)
    {
        // The constructor builds the host and runs startup checks; a failed check closes the
        // window and sets ErrorOccured, so the command must stop here.
        var mainWindow = new MainWindow(commandData);

        if (mainWindow.ErrorOccured)
        {
            return Result.Failed;
        }

        mainWindow.UpdateShellViewModelProperties(commandData, mainWindow);

        // Modal: Revit's command waits until the window closes, which is when telemetry is sent.
        mainWindow.ShowDialog();

        return Result.Succeeded;
    }

    /// <summary>
    /// Hidden for family documents and when no document is open; the window only works on project
    /// models.
    /// </summary>
    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
        ArgumentNullException.ThrowIfNull(applicationData);
        return applicationData.ActiveUIDocument?.Document.IsFamilyDocument == false;
    }
}

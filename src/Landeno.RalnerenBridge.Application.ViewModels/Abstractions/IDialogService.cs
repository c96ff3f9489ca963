namespace Landeno.RalnerenBridge.Application.Abstractions;

/// <summary>
/// The dialogs the shell opens; the view layer implements it, so view models never create windows.
/// </summary>
public interface IDialogService
{
    void ShowAbout();

    void ShowLoginExpired();

    /// <summary>
    /// Returns at once; the progress window runs on its own thread while the caller imports.
    /// </summary>
    void ShowImportProgress(int progressSteps, CancellationTokenSource cts);
}

/*
 * Shows an open-file dialog limited to .ifc files. It follows the Try pattern: true with the
 * chosen FileInfo, or false with null. Cancelling gives the false result, because a null dialog
 * result fails the == true test.
 */
using System.IO;
using Microsoft.Win32;

namespace Landeno.RalnerenBridge.Application.ViewModels.Services;

public static class IfcFileSelectionService
{
    public static bool TrySelectFile(out FileInfo? fileInfo)
    {
        var dialog = new OpenFileDialog()
        {
            Filter = "IFC Files (*.ifc)|*.ifc"
        };
        if (dialog.ShowDialog() == true)
        {
            fileInfo = new FileInfo(dialog.FileName);
            return true;
        }

        fileInfo = null;
        return false;
    }
}

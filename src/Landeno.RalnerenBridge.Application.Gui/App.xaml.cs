namespace Landeno.RalnerenBridge.Application.Gui
{

    public sealed partial class App : System.Windows.Application
    {
        /// <summary>
        /// Built as a Page in this library: Revit starts the add-in through GuiLauncher, which opens
        /// MainWindow; StartupUri only applies where App runs as an application.
        /// </summary>
        public App()
        {
        }
    }
}

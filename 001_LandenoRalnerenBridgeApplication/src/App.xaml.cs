namespace Landeno.RalnerenBridge.Application.Gui
{

    public sealed partial class App : System.Windows.Application
    {
        /// <summary>
        /// Startup runs through StartupUri in App.xaml, which opens MainWindow.
        /// </summary>
        public App()
        {
        }
    }
}

/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Controls;

public partial class WelcomeView : UserControl
{
	public WelcomeView()
	{
		InitializeComponent();
	}
}

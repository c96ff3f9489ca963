/*
 * Code-behind for a control that loads its XAML layout and scrolls MainScrollViewer by mouse
 * wheel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Controls;

public partial class Tm32TableView : UserControl
{
	public Tm32TableView()
	{
		InitializeComponent();
	}

	private void StackPanel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
	{
		if (!e.Handled)
		{
			// A positive Delta (wheel turned up) lowers the offset, scrolling toward the top.
			MainScrollViewer.ScrollToVerticalOffset(MainScrollViewer.VerticalOffset - e.Delta);
			e.Handled = true;
		}
	}
}

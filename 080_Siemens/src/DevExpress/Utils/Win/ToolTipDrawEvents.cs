/*
 * Declares handler delegates for tool tip size calculation and custom drawing events.
 */
using System.Windows.Forms;
namespace DevExpress.Utils.Win {
	public delegate void ToolTipCalcSizeEventHandler(object sender, ToolTipCalcSizeEventArgs e);
	public delegate void ToolTipCustomDrawEventHandler(object sender, ToolTipCustomDrawEventArgs e);
}

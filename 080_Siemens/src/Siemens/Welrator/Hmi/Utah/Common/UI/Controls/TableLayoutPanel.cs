/*
 * Subclasses the framework TableLayoutPanel, adding no behaviour, with the base control's toolbox
 * bitmap and designer category None.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls {
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;

	[DesignerCategory("None")]
	[ToolboxBitmap(typeof (System.Windows.Forms.TableLayoutPanel))]
	public class TableLayoutPanel : System.Windows.Forms.TableLayoutPanel{
		public TableLayoutPanel() : base() {}
	}
}

/*
 * Declares four caption positions for a bar item and the delegate signature for bar custom-draw
 * events.
 */
using DevExpress.Skins;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Internal;
using System.Windows.Forms;
namespace DevExpress.XtraBars {
	public enum BarItemCaptionAlignment { 
		Left,
		Top, 
		Right,
		Bottom
	}
	#region Custom Draws
	public delegate void BarCustomDrawEventHandler(object sender, BarCustomDrawEventArgs e);
	#endregion
}

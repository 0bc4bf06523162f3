using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// Paints a panel in the theme's look, optionally with a flat 3D border.
	/// </summary>
	public interface IPanelRenderer
	{
		void OnPaint(PaintEventArgs pevent, Panel panel, bool bFlat3DBorderMode);
		void OnPaintBackground(PaintEventArgs pevent, Panel panel, bool bFlat3DBorderMode);
	}
}

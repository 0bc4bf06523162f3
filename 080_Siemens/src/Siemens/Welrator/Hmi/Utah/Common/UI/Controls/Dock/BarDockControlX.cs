using DevExpress.XtraBars;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock
{
	/// <summary>
	/// The area at a side of the main window the bars dock in (kept above the docked panels by its
	/// type name).
	/// </summary>
	public class BarDockControlX : BarDockControl
	{
	}
}

using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// What the frame needs of either bar manager (of a form with bars or of a tool bar form):
	/// the selection state of its bars and the accelerator handling of their links.
	/// </summary>
	public interface IBarManagerX
	{
		BarSelectionInfo SelectionInfo { get; }
		bool ProcessLinkAccelerator(Keys keyCode);
	}
}

using System.ComponentModel;

using DevExpress.XtraBars;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
	/// <summary>
	/// The look of the main window's bars and dock panels, owned by the window's components.
	/// </summary>
	public class BarAndDockingControllerX : BarAndDockingController
	{
		public BarAndDockingControllerX(IContainer container)
			: base(container)
		{
		}
	}
}

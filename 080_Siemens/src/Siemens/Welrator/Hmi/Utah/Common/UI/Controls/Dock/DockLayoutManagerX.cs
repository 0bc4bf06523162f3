using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock
{
	/// <summary>
	/// The layout manager of a DockManagerX: it lays out the manager's DockPanelX panels and gives
	/// the panels docked to a side in the order the manager keeps them.
	/// </summary>
	public class DockLayoutManagerX : DockLayoutManager
	{
		public DockLayoutManagerX(DockManagerX manager)
			: base(manager)
		{
			this.DockManagerX = manager;
		}

		/// <summary>The manager the layout belongs to.</summary>
		public DockManagerX DockManagerX { get; }

		/// <summary>The program's panels (DockPanelX) docked to the side.</summary>
		public System.Collections.ArrayList PanelsXAt(DockingStyle dock)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			foreach (object panel in this.PanelsAt(dock))
			{
				if (panel is DockPanelX)
				{
					result.Add(panel);
				}
			}
			return result;
		}
	}
}

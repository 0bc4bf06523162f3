using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.HmiObjectExplorer
{
	/// <summary>
	/// A developer's window (Shift+Alt on the project navigator) that shows the properties of a
	/// project's context for a look at its objects and services.
	/// </summary>
	public class HmiObjectExplorerForm : Form
	{
		public HmiObjectExplorerForm(IContext context)
		{
			this.Text = "HMI Object Explorer";
			this.Width = 600;
			this.Height = 700;
			PropertyGrid propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.SelectedObject = context;
			this.Controls.Add(propertyGrid);
		}
	}
}

using System;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A frame resource placed in another: its parent and whether it shows.
	/// </summary>
	public interface IControl
	{
		IControl Parent { get; set; }
		bool Visible { get; set; }
		DockStyle Dock { get; set; }
		event EventHandler VisibleChanged;
		event EventHandler DockChanged;
		event EventHandler ParentChanged;
	}
}

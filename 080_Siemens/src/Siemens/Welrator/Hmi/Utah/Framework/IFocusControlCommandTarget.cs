using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Service of a view: the control at which the command router stops walking up the focused
	/// control's parents.
	/// </summary>
	public interface IFocusControlCommandTarget
	{
		Control StopRoutingControl { get; }
	}
}

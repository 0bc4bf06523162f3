using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// Receives the WM_COMMAND messages of a window it doesn't own; answers whether it handled one.
	/// </summary>
	public interface IMessageTarget
	{
		bool ProcessWMCommand(ref Message m);
	}
}

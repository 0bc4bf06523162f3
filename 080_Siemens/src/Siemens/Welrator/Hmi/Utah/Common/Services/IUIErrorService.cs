using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Shows messages to the user in the HMI's message box: buttons, level (icon), caption and
	/// text; the form of the message shown last.
	/// </summary>
	public interface IUIErrorService
	{
		DialogResult DisplayErrorMessage(IWin32Window owner, MessageBoxButtons buttons, UIErrorServiceLevel level, string caption, string text);
		Form ErrorForm { get; }
	}
}

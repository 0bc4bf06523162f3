namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A generator of edit frames that shows the dialog listing its open windows.
	/// </summary>
	public interface IEditFrameWindowsDialog
	{
		void ShowWindowsDialog();
	}
}

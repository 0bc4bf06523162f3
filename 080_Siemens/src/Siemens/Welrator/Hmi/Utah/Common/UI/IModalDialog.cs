using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.UI
{
	/// <summary>
	/// A dialog shown at a place and closed again.
	/// </summary>
	public interface IModalDialog
	{
		Point Location { get; set; }
		void Show();
		void Close();
	}
}

using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A control that gives help for the object under the mouse: its key, text, area and file.
	/// </summary>
	public interface IHmiHelpObjectSupport
	{
		HelpSupportType GetSupportType();
		string GetHelpKey(object sender, Point ptMouse);
		string GetHelpString(object sender, Point ptMouse);
		string GetActualValue(object sender, string key);
		Rectangle GetHelpObjectRectangle(object sender);
		string HelpFile(object sender);
	}
}

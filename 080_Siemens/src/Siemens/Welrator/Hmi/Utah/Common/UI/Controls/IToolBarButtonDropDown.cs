namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A control shown as the drop-down of a tool bar button.
	/// </summary>
	public interface IToolBarButtonDropDown
	{
	}
}

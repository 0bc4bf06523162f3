namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// Tells what a type control currently edits.
	/// </summary>
	public interface IEditingInfo
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A button of a tool bar: its icon, tool tip and state.
	/// </summary>
	public interface IToolBarButtonResource : IResource
	{
		bool Checked { get; set; }
		bool Visible { get; set; }
		object Icon { get; set; }
		object PropertyValue { get; set; }
		string ToolTipText { get; set; }
		string StoredToolTipText { get; }
	}
}

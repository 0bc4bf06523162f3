namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// An editor placed in a tool bar: its kind, place and value.
	/// </summary>
	public interface IButtonEditorResource : IResource
	{
		string EditorType { get; }
		string ParentInternalName { get; }
		int Position { get; }
		bool Visible { get; set; }
		string ToolTipText { get; set; }
		object GetEditValue();
		void SetEditValue(object newValue);
	}
}

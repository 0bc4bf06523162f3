namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A tool bar: its controls and editors, caption and visibility.
	/// </summary>
	public interface IToolBarResource : ICustomResource
	{
		string InternalName { get; }
		string SnapInTypeName { get; }
		string CaptionText { get; set; }
		bool Global { get; set; }
		bool AllowDelete { get; set; }
		bool VisibleState { get; set; }
		CustomVisibleStates CustomVisibleState { get; set; }
		void RemoveControl(string internalName);
		IButtonEditorResource GetEditor(string internalName);
		void ConnectToolBar(Siemens.Welrator.Hmi.Utah.Common.Base.IContext commandContext);
	}
}

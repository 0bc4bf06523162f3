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
		/// <summary>Adds the control at the position (0 first) as the edit item of the name, for the snap-in type's command.</summary>
		IResource AddControl(object control, int position, string internalName, System.Type snapInType, int barId);
		void RemoveControl(string internalName);
		IButtonEditorResource GetEditor(string internalName);
		void ConnectToolBar(Siemens.Welrator.Hmi.Utah.Common.Base.IContext commandContext);
	}
}

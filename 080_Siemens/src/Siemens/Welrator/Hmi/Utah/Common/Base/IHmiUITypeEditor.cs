using System.Drawing.Design;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A type editor of HMI properties: its editor control and edit style, whether help ids of
	/// enum values are allowed, whether the value is evaluated again after a commit, and the end
	/// of an edit.
	/// </summary>
	public interface IHmiUITypeEditor
	{
		IHmiUITypeEditorControl EditorControl { get; }
		UITypeEditorEditStyle GetEditStyle();
		bool IsEnumHelpIdAllowed { get; }
		bool ReevaluateAfterCommit { get; }
		void OnEditTerminated(object sender);
	}
}

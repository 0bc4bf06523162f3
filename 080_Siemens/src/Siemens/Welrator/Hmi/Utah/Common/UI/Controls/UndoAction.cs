namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// Whether a list of undo actions undoes or redoes them.
	/// </summary>
	public enum UndoAction
	{
		Undo,
		Redo
	}
}

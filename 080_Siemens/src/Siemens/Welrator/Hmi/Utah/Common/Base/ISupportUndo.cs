namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that knows which undo operation is working on it right now.
	/// </summary>
	public interface ISupportUndo
	{
		UndoOperation UndoState { get; set; }
	}
}

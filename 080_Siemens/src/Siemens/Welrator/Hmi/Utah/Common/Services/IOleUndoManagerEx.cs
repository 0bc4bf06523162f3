using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The undo manager as the undo and redo lists show it: the units that can be undone (or redone),
	/// the description of the last one, and undoing (redoing) down to a unit of the list.
	/// </summary>
	public interface IOleUndoManagerEx
	{
		void GetLastXdoDescription(out string description, UndoAction action);
		object[] ArrayXdoable(UndoAction action);
		void XDoTo(IOleUndoUnit undoUnit, UndoAction action);
	}
}

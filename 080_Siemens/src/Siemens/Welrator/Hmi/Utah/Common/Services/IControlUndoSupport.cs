using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A control with its own undo stack, which the undo service drives.
	/// </summary>
	public interface IControlUndoSupport
	{
		bool CanUndo { get; }
		bool CanRedo { get; }
		void Undo();
		void Redo();
		void ClearUndo();
		string UndoActionName { get; }
		string RedoActionName { get; }
		MultiLanguageString UndoActionMlName { get; }
		MultiLanguageString RedoActionMlName { get; }
		bool MultiLevelUndo { get; }
		bool SupportsMultiLanguageNames { get; }
		ISynchronizeInvoke SynchronizeInvoke { get; }
	}
}

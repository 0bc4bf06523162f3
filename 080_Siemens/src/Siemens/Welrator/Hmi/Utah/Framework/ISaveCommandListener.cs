namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Hears of each edit command (other than undo and redo) that the edit command dispatcher
	/// passed to the focused control.
	/// </summary>
	public interface ISaveCommandListener
	{
		void NotifyCommandCalled(CommandArgs commandArgs);
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The command target of the undo service (undo, redo and their lists); the service registers its
	/// instance under this type, and the main window sends it the commands it has not handled.
	/// </summary>
	public abstract class UndoCommandTarget : ICommandTarget
	{
		public abstract bool OnCommand(object sender, CommandArgs args);
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Something a command is routed to; it answers whether it handled the command.
	/// </summary>
	public interface ICommandTarget
	{
		bool OnCommand(object sender, CommandArgs args);
	}
}

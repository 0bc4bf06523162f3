namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Routes a command to the view, frame and services that can handle it.
	/// </summary>
	public interface ICommandRouter
	{
		bool DispatchCommand(object sender, CommandArgs commandArgs);
		void EnforceTakeOver();
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The service that holds the tool bar buttons of the property editors; where it is a command
	/// target too, the main window sends it the commands it has not handled.
	/// </summary>
	public interface IToolBarButtons
	{
	}
}

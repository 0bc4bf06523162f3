namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The application's main window as a service: the command router sends it the commands that no
	/// view and no snap-in has handled.
	/// </summary>
	public interface IApplicationHost
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The application's main window as a service: the command router sends it the commands that no
	/// view and no snap-in has handled. It is loaded as a service (attached to the application's
	/// context, where it registers itself).
	/// </summary>
	public interface IApplicationHost : Siemens.Welrator.Hmi.Utah.Common.Base.ILoadable
	{
	}
}

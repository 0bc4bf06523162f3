namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The service that checks at start whether the services may run (the permission checker of
	/// the services' Startup attributes); as a command target it disables the commands of the
	/// services that may not.
	/// </summary>
	public interface IStartupCheckService
	{
	}
}

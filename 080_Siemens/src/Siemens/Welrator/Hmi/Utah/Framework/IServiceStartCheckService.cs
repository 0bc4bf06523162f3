namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The permission checker of services (named by their Startup attributes): whether a service
	/// may run and whether it starts at once.
	/// </summary>
	public interface IServiceStartCheckService
	{
		/// <summary>Whether the service (under the permission named) is available.</summary>
		bool IsServiceAvailable(string permissionTypeName, string serviceTypeName);

		/// <summary>Whether the service (under the permission named) starts at once.</summary>
		bool IsImmediateStartup(string permissionTypeName, string serviceTypeName);
	}
}

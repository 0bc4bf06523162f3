using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Context
{
	/// <summary>
	/// Contains methods providing read access to entries of a context cache.
	/// </summary>
	[PublicUse]
	public interface IContextCacheAccessor
	{
		/// <summary>
		/// Checks whether the cache contains a service of the given type.
		/// </summary>
		/// <typeparam name="TService">The type of service to test for.</typeparam>
		/// <returns>True if a service of the given type is present, false otherwise.</returns>
		bool Has<TService>() where TService : class;

		/// <summary>
		/// Retrieves a service of the given type if exists.
		/// </summary>
		/// <typeparam name="TService">The type of service to query.</typeparam>
		/// <returns>The service of the given type if exists, otherwise null.</returns>
		TService Get<TService>() where TService : class;
	}
}

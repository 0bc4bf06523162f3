using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Context;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.Context.LifetimeUncontrolled
{
	/// <summary>
	/// Contains methods providing read and "uncontrolled" write access to entries of a context cache.
	/// </summary>
	[PublicUse]
	public interface IContextCache
		: IContextCacheAccessor
	{
		/// <summary>
		/// Adds a service into the context cache.
		/// </summary>
		/// <typeparam name="TService">The type of a service.</typeparam>
		/// <param name="serviceCreator">
		/// A service creator factory method that
		/// will be called only once (upon first request)
		/// to get a new service.
		/// </param>
		/// <remarks>
		/// Adding of the same service class more than once
		/// is considered as a programming error.
		/// </remarks>
		void Add<TService>(Func<TService> serviceCreator) where TService : class;
	}
}

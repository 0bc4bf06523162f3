using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Context;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.Context.LifetimeControlled
{
	/// <summary>
	/// Contains methods providing read and "controlled" write access to entries of a context cache.
	/// </summary>
	[PublicUseAttribute]
	public interface IContextCache
		: IContextCacheAccessor
	{
		/// <summary>
		/// Adds a service into the context cache.
		/// </summary>
		/// <typeparam name="TService">The type of a service.</typeparam>
		/// <param name="service">
		/// A service seed factory method that
		/// will be called only once (upon first request)
		/// to get the service seed.
		/// </param>
		/// <remarks>
		/// Adding of the same service class more than once
		/// is considered as a programming error.
		/// </remarks>
		void Add<TService>(Func<Tuple<TService, IDisposable>> service) where TService : class;
	}
}

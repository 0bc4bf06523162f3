using System;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.Service;

/// <summary>
/// Resolves the entities of one software target (named value types ...) to the elements of the
/// system library, with the services its factory gives it for that target (the target, the
/// library elements' info and the library versions).
/// </summary>
internal class SystemLibraryElementsResolver : ISystemLibraryElementsResolver
{
	public SystemLibraryElementsResolver(ISystemLibraryElementsResolverServices services)
	{
		Services = services ?? throw new ArgumentNullException(nameof(services));
	}

	internal ISystemLibraryElementsResolverServices Services { get; }
}

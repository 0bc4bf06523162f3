using System;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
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

	/// <summary>
	/// The system library element of the target whose business logic the element is (of any kind the
	/// library elements' info gives); false where it is none of them.
	/// </summary>
	public bool TryResolveSystemLibraryElement<T>(T element, out ISystemLibraryElement systemLibraryElement)
	{
		systemLibraryElement = null;
		var services = (SystemLibraryElementsResolverServices)Services;
		if (element == null || services.DocumentLibraryElementsInfoProvider == null)
		{
			return false;
		}
		foreach (LibraryElementKind kind in Enum.GetValues(typeof(LibraryElementKind)))
		{
			foreach (ISystemLibraryElement candidate in services.DocumentLibraryElementsInfoProvider.GetSystemLibraryElements(services.SwTarget, kind))
			{
				if (ReferenceEquals(services.DocumentLibraryElementsInfoProvider.GetBusinessLogic<object>(candidate), element))
				{
					systemLibraryElement = candidate;
					return true;
				}
			}
		}
		return false;
	}
}

/*
 * Bundles the services used to resolve system library elements: the software target passed in, a
 * document library elements info provider made from a factory fetched from the working context's
 * resolver, and the library version provider fetched from the same resolver. All three are
 * resolved once in the constructor and never change.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.Service;

internal class SystemLibraryElementsResolverServices : ISystemLibraryElementsResolverServices
{
	public ISwTarget SwTarget { get; }

	public IDocumentLibraryElementsInfoProvider DocumentLibraryElementsInfoProvider { get; }

	public ILibraryVersionProvider LibraryVersionProvider { get; }

	public SystemLibraryElementsResolverServices(IWorkingContext workingContext, ISwTarget target)
	{
		SwTarget = target;
		// The provider is created here, when the object is built, so every later use shares this
		// one instance.
		DocumentLibraryElementsInfoProvider = GetDocumentLibraryElementsInfoProvider(workingContext);
		LibraryVersionProvider = workingContext.DlcResolver.Get<ILibraryVersionProvider>();
	}

	private IDocumentLibraryElementsInfoProvider GetDocumentLibraryElementsInfoProvider(IWorkingContext workingContext)
	{
		IDocumentLibraryElementsInfoProviderFactory documentLibraryElementsInfoProviderFactory = workingContext.DlcResolver.Get<IDocumentLibraryElementsInfoProviderFactory>();
		return documentLibraryElementsInfoProviderFactory.CreateDocumentLibraryElementsInfoProvider();
	}
}

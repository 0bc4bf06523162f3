/*
 * Creates a SystemNamedValueTypesSource for a given software target. It gets the info provider
 * factory from this component's working context resolver on each call and rejects a null target.
 */
using System;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL;

internal class SystemNamedValueTypesSourceFactory : DlcBase, INamedValueTypesSourceFactory
{
	INamedValueTypesSource INamedValueTypesSourceFactory.CreateNamedValueTypesSource(ISwTarget target)
	{
		if (target == null)
		{
			throw new ArgumentNullException("target");
		}
		// The factory is resolved each time the method is called, so each source gets the factory
		// that is registered at that moment.
		IDocumentLibraryElementsInfoProviderFactory documentLibraryElementsInfoProviderFactory = base.WorkingContext.DlcResolver.Get<IDocumentLibraryElementsInfoProviderFactory>();
		return new SystemNamedValueTypesSource(target, documentLibraryElementsInfoProviderFactory);
	}
}

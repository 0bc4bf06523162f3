/*
 * Looks up which system named value types are in use and what version each has.
 * GetAllSystemNamedValueTypes walks every named value type ident known to the ident manager and
 * keeps those referenced from somewhere other than pure usage locations. It matches each one
 * against the system library of the target and collects a map from fully qualified name to
 * version. GetSystemNamedValueVersion does the same lookup for a single name. Both public methods
 * first store their arguments in fields that the private helpers read, so the helpers depend on
 * being called only after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL;

public class SystemNamedValueTypeInfoProvider : DlcBase, ISystemNamedValueTypeUsageProvider
{
	/// <summary>
	/// Set by each public method before it calls a helper; the helpers read it instead of taking
	/// parameters.
	/// </summary>
	private IWorkingContext m_WorkingContext;

	private ISwTarget m_SwTarget;

	/// <summary>
	/// Only GetAllSystemNamedValueTypes assigns this field.
	/// </summary>
	private IIdentManager m_IdentManager;

	public Dictionary<string, string> GetAllSystemNamedValueTypes(IWorkingContext workingContext, ISwTarget swTarget, IIdentManager identManager)
	{
		if (workingContext == null)
		{
			throw new ArgumentNullException("workingContext");
		}
		if (swTarget == null)
		{
			throw new ArgumentNullException("swTarget");
		}
		if (identManager == null)
		{
			throw new ArgumentNullException("identManager");
		}
		// The fields must be stored before GetSystemNamedValueTypes runs, because it reads them
		// rather than taking arguments.
		m_WorkingContext = workingContext;
		m_SwTarget = swTarget;
		m_IdentManager = identManager;
		return GetSystemNamedValueTypes();
	}

	/// <summary>
	/// Returns the version of the system named value type with the given fully qualified name, or
	/// null when the target's system library has no such element or the element's first version
	/// string is null or empty.
	/// </summary>
	public string GetSystemNamedValueVersion(IWorkingContext workingContext, ISwTarget swTarget, string namedValueTypeUsedInUnitFqn)
	{
		if (workingContext == null)
		{
			throw new ArgumentNullException("workingContext");
		}
		if (swTarget == null)
		{
			throw new ArgumentNullException("swTarget");
		}
		m_WorkingContext = workingContext;
		m_SwTarget = swTarget;
		if (TryGetSystemNamedValueTypeInfo(new LibraryIdentifier(namedValueTypeUsedInUnitFqn), out var result))
		{
			return result.Version;
		}
		return null;
	}

	/// <summary>
	/// Builds the name-to-version map. Each entry comes from an ident whose named value type
	/// resolves to a system library element with a non-empty version.
	/// </summary>
	private Dictionary<string, string> GetSystemNamedValueTypes()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		LibraryFqnAndVersion libraryFqnAndVersion = null;
		// The registration returned by Register is disposed when the block ends, so the query and
		// the whole loop run inside a write-mode registration.
		using (m_IdentManager.Register(IdentManagerRegisterMode.Write))
		{
			IEnumerable<IIdent> identsByType = m_IdentManager.GetIdentsByType(typeof(INamedValueTypeIdent), false, IdentSearchMode.Off);
			foreach (INamedValueTypeIdent item in identsByType)
			{
				// An ident is kept only if at least one of its locations has an access kind other
				// than the three usage kinds. All returns true for an empty sequence, so an ident
				// with no locations is skipped.
				if (!item.Locations.All((CrossRefLocation x) => x.AccessKind == CrossRefAccessKind.UnitUsage || x.AccessKind == CrossRefAccessKind.LibraryUsageInUnit || x.AccessKind == CrossRefAccessKind.LibraryUsageInLibrary))
				{
					// Assumes every named value type returned here also implements
					// INamedValueTypeUniqueIdentification; the cast throws otherwise.
					string id = ((INamedValueTypeUniqueIdentification)item.GetNamedValueType()).Id;
					LibraryIdentifier fqn = new LibraryIdentifier(id);
					bool found = TryGetSystemNamedValueTypeInfo(fqn, out libraryFqnAndVersion);
					// Several idents can resolve to the same fully qualified name. Only the first
					// one found is added, and later duplicates are ignored instead of making Add
					// throw.
					if (found && !dictionary.ContainsKey(libraryFqnAndVersion.Fqn))
					{
						dictionary.Add(libraryFqnAndVersion.Fqn, libraryFqnAndVersion.Version);
					}
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Resolves fqn against the system library of m_SwTarget and reports the element's first
	/// version. It returns false with a null out value when the element is missing or that version
	/// string is null or empty.
	/// </summary>
	private bool TryGetSystemNamedValueTypeInfo(LibraryIdentifier fqn, out LibraryFqnAndVersion libraryFqnAndVersion)
	{
		if (fqn == null)
		{
			throw new ArgumentNullException("fqn");
		}
		libraryFqnAndVersion = null;
		bool result = false;
		// A new info provider is created from the factory on every call; it is not cached.
		IDocumentLibraryElementsInfoProviderFactory documentLibraryElementsInfoProviderFactory = m_WorkingContext.DlcResolver.Get<IDocumentLibraryElementsInfoProviderFactory>();
		IDocumentLibraryElementsInfoProvider documentLibraryElementsInfoProvider = documentLibraryElementsInfoProviderFactory.CreateDocumentLibraryElementsInfoProvider();
		ISystemLibraryElement systemLibraryElement = documentLibraryElementsInfoProvider.TryGetSystemLibraryElement(m_SwTarget, LibraryElementKind.NamedValueType, fqn);
		if (systemLibraryElement == null)
		{
			return result;
		}
		// Only the first listed version is used. The code expects at least one, because First
		// throws InvalidOperationException on an empty sequence.
		string versionString = ((ISystemLibraryElementInternal)systemLibraryElement).Versions.First().VersionString;
		if (!string.IsNullOrEmpty(versionString))
		{
			result = true;
			// The stored name comes from the identifier that was passed in, not from the library
			// element.
			libraryFqnAndVersion = new LibraryFqnAndVersion(fqn.FullyQualifiedName, versionString);
		}
		return result;
	}
}

/*
 * Exposes the named value types of one software target's system library as a named value types
 * source. It answers lookups by fully qualified name, by entity name and namespace, or all at
 * once, and supplies declaration data. Every query goes to a single document library elements info
 * provider created at construction. After Load, that provider's Changed events are turned into
 * ChangedNamedValueTypesEventArgs and forwarded to ChangeInfo subscribers until Shutdown detaches
 * the handler. Queries by document id and message checks always return empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.NamedValueTypes;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service.Message;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Toolbox.DotNet.Event;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL;

internal class SystemNamedValueTypesSource : INamedValueTypesSource, INamedValueTypesLookup, INamedValueTypesCheck, INamedValueTypesDeclarationDataSource
{
	/// <summary>
	/// Change record for one added or removed type. It never carries changed named values, because
	/// the code below always passes an empty list.
	/// </summary>
	private class ChangeInfoNamedValueTypePrivate : IChangeInfoNamedValueType, IChangeInfoBase
	{
		public ChangedProperty ChangedContent { get; }

		public INamedValueType NamedValueType { get; }

		public IEnumerable<IChangeInfoNamedValue> ChangedNamedValues { get; }

		public ChangeInfoNamedValueTypePrivate(ChangedProperty changedProperty, INamedValueType namedValueType, IEnumerable<IChangeInfoNamedValue> changeInfoNamedValues)
		{
			ChangedContent = changedProperty;
			NamedValueType = namedValueType ?? throw new ArgumentNullException("namedValueType");
			ChangedNamedValues = changeInfoNamedValues ?? throw new ArgumentNullException("changeInfoNamedValues");
		}
	}

	/// <summary>
	/// Created once in the constructor from the factory, so Load and Shutdown attach and detach the
	/// handler on the same instance.
	/// </summary>
	private readonly IDocumentLibraryElementsInfoProvider m_DocumentLibraryElementsInfoProvider;

	private readonly ISwTarget m_SwTarget;

	public event EventHandler<ChangedNamedValueTypesEventArgs> ChangeInfo;

	public SystemNamedValueTypesSource(ISwTarget swTarget, IDocumentLibraryElementsInfoProviderFactory documentLibraryElementsInfoProviderFactory)
	{
		m_SwTarget = swTarget ?? throw new ArgumentNullException("swTarget");
		if (documentLibraryElementsInfoProviderFactory == null)
		{
			throw new ArgumentNullException("documentLibraryElementsInfoProviderFactory");
		}
		m_DocumentLibraryElementsInfoProvider = documentLibraryElementsInfoProviderFactory.CreateDocumentLibraryElementsInfoProvider();
	}

	/// <summary>
	/// Converts every system library element of kind NamedValueType for the target into its
	/// INamedValueType business logic object, keeping the provider's order.
	/// </summary>
	IList<INamedValueType> INamedValueTypesLookup.GetNamedValueTypes()
	{
		IList<INamedValueType> namedValueTypes = new List<INamedValueType>();
		foreach (ISystemLibraryElement systemLibraryElement in m_DocumentLibraryElementsInfoProvider.GetSystemLibraryElements(m_SwTarget, LibraryElementKind.NamedValueType))
		{
			INamedValueType businessLogic = m_DocumentLibraryElementsInfoProvider.GetBusinessLogic<INamedValueType>(systemLibraryElement);
			namedValueTypes.Add(businessLogic);
		}
		return namedValueTypes;
	}

	IList<INamedValueType> INamedValueTypesLookup.GetNamedValueTypes(string fqn)
	{
		if (fqn == null)
		{
			throw new ArgumentNullException("fqn");
		}
		// Null is rejected above, while empty or whitespace names give an empty list without
		// querying the library.
		if (string.IsNullOrWhiteSpace(fqn))
		{
			return new List<INamedValueType>();
		}
		return GetNamedValueTypes(new LibraryIdentifier(fqn));
	}

	/// <summary>
	/// Both parts must be non-null, but only a blank entity name short-circuits to an empty list. A
	/// blank namespace is passed on as is.
	/// </summary>
	IList<INamedValueType> INamedValueTypesLookup.GetNamedValueTypes(string entityName, string @namespace)
	{
		if (entityName == null)
		{
			throw new ArgumentNullException("entityName");
		}
		if (@namespace == null)
		{
			throw new ArgumentNullException("namespace");
		}
		if (string.IsNullOrWhiteSpace(entityName))
		{
			return new List<INamedValueType>();
		}
		return GetNamedValueTypes(new LibraryIdentifier(entityName, @namespace));
	}

	/// <summary>
	/// System named value types are not looked up by document, so this always returns an empty
	/// list.
	/// </summary>
	IList<INamedValueType> INamedValueTypesLookup.GetNamedValueTypes(SplDocumentId splDocumentId)
	{
		return new List<INamedValueType>();
	}

	/// <summary>
	/// Load and Shutdown must be paired. Calling Load twice subscribes OnChange twice, and each
	/// change would then be forwarded twice.
	/// </summary>
	void INamedValueTypesSource.Load()
	{
		m_DocumentLibraryElementsInfoProvider.Changed += OnChange;
	}

	void INamedValueTypesSource.Shutdown()
	{
		m_DocumentLibraryElementsInfoProvider.Changed -= OnChange;
	}

	IEnumerable<INamedValueTypeMessage> INamedValueTypesCheck.GetMessages(SplDocumentId splDocumentId)
	{
		return new List<INamedValueTypeMessage>();
	}

	/// <summary>
	/// Builds declaration data lazily, once per element, each time the sequence is enumerated.
	/// </summary>
	IEnumerable<DeclarationData> INamedValueTypesDeclarationDataSource.GetDeclarationDatas()
	{
		return GetSystemNamedValueTypeElements().Select(delegate(ISystemLibraryElement c)
		{
			string name = c.EntityName;
			string @namespace = c.Namespace;
			Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.DeclarationKind kind = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.DeclarationKind.NamedValueType;
			string fqn;
			// For example, namespace "A.B" and entity name "C" give "A.B.C", while an empty
			// namespace gives just "C" (or "" if the entity name is null).
			if (!c.Namespace.IsNullOrEmpty())
			{
				string namespaceName = c.Namespace;
				string separator = ".";
				string entityName = c.EntityName;
				fqn = namespaceName + separator + entityName;
			}
			else
			{
				fqn = c.EntityName ?? "";
			}
			return new DeclarationData(name, @namespace, kind, fqn, isSystemComponent: true);
		});
	}

	/// <summary>
	/// Only types that implement ISystemTypeCreated get declaration data. Unlike
	/// GetDeclarationDatas, this uses the type's unique Id and its document's Id, and it assumes
	/// such types also implement INamedValueTypeUniqueIdentification and INamedValueTypeInternal.
	/// </summary>
	public bool TryGetDeclarationData(INamedValueType namedValueType, out DeclarationData declarationData)
	{
		if (!(namedValueType is ISystemTypeCreated))
		{
			declarationData = null;
			return false;
		}
		INamedValueTypeUniqueIdentification namedValueTypeUniqueIdentification = (INamedValueTypeUniqueIdentification)namedValueType;
		INamedValueTypeInternal namedValueTypeInternal = (INamedValueTypeInternal)namedValueType;
		declarationData = new DeclarationData(namedValueType.Name, namedValueType.Namespace, Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.DeclarationKind.NamedValueType, namedValueTypeUniqueIdentification.Id, namedValueTypeInternal.Document.Id, true);
		return true;
	}

	private void OnChange(object sender, LibraryElementChangeEventArgs eventArgs)
	{
		// The provider raises changes for any target, so events for other targets are dropped
		// here.
		if (!eventArgs.SwTarget.Equals(m_SwTarget))
		{
			return;
		}
		// A change with nothing added or removed is not forwarded. Because this check comes first,
		// GetChangeReason is reached only for changes that have content.
		if (!eventArgs.AddedSystemLibraryElements.Any() && !eventArgs.RemovedSystemLibraryElements.Any())
		{
			return;
		}
		ChangedNamedValueTypesEventArgs changedNamedValueTypesEventArgs = GetChangedNamedValueTypesEventArgs(eventArgs);
		// Splits the multicast delegate into its individual handlers and passes them to
		// RaiseEventsAndAggregateExceptions. With no subscribers, an empty list is passed instead
		// of null.
		IEnumerable<EventHandler<ChangedNamedValueTypesEventArgs>> invocationList = (this.ChangeInfo?.GetInvocationList() ?? Array.Empty<Delegate>()).Cast<EventHandler<ChangedNamedValueTypesEventArgs>>();
		RaiseEvents.RaiseEventsAndAggregateExceptions(invocationList, this, changedNamedValueTypesEventArgs);
	}

	/// <summary>
	/// All added elements are listed before all removed ones, each resolved to its business logic
	/// object through the provider.
	/// </summary>
	private ChangedNamedValueTypesEventArgs GetChangedNamedValueTypesEventArgs(LibraryElementChangeEventArgs eventArgs)
	{
		List<IChangeInfoNamedValueType> changeInfos = new List<IChangeInfoNamedValueType>();
		foreach (ISystemLibraryElement addedSystemLibraryElement in eventArgs.AddedSystemLibraryElements)
		{
			INamedValueType businessLogic = m_DocumentLibraryElementsInfoProvider.GetBusinessLogic<INamedValueType>(addedSystemLibraryElement);
			changeInfos.Add(new ChangeInfoNamedValueTypePrivate(ChangedProperty.Added, businessLogic, new List<IChangeInfoNamedValue>()));
		}
		foreach (ISystemLibraryElement removedSystemLibraryElement in eventArgs.RemovedSystemLibraryElements)
		{
			INamedValueType businessLogic2 = m_DocumentLibraryElementsInfoProvider.GetBusinessLogic<INamedValueType>(removedSystemLibraryElement);
			changeInfos.Add(new ChangeInfoNamedValueTypePrivate(ChangedProperty.Removed, businessLogic2, new List<IChangeInfoNamedValue>()));
		}
		return new ChangedNamedValueTypesEventArgs(changeInfos, GetChangeReason(eventArgs.Action));
	}

	/// <summary>
	/// Create maps to Add and Delete maps to FileChange. Any other action throws, and that
	/// exception propagates out of OnChange to whoever raised the provider's event.
	/// </summary>
	private ChangeReason GetChangeReason(LibraryChangedAction libraryChangedAction)
	{
		switch (libraryChangedAction)
		{
		case LibraryChangedAction.Create:
			return ChangeReason.Add;
		case LibraryChangedAction.Delete:
			return ChangeReason.FileChange;
		default:
			throw new InvalidOperationException("Unexpected libraryChangedAction encountered");
		}
	}

	private IEnumerable<ISystemLibraryElement> GetSystemNamedValueTypeElements()
	{
		return m_DocumentLibraryElementsInfoProvider.GetSystemLibraryElements(m_SwTarget, LibraryElementKind.NamedValueType);
	}

	/// <summary>
	/// Returns a list holding at most one type: the match from the target's system library, or an
	/// empty list if there is none.
	/// </summary>
	private IList<INamedValueType> GetNamedValueTypes(LibraryIdentifier fullyQualifiedName)
	{
		IList<INamedValueType> namedValueTypes = new List<INamedValueType>();
		ISystemLibraryElement systemLibraryElement = m_DocumentLibraryElementsInfoProvider.TryGetSystemLibraryElement(m_SwTarget, LibraryElementKind.NamedValueType, fullyQualifiedName);
		if (systemLibraryElement != null)
		{
			namedValueTypes.Add(m_DocumentLibraryElementsInfoProvider.GetBusinessLogic<INamedValueType>(systemLibraryElement));
		}
		return namedValueTypes;
	}
}

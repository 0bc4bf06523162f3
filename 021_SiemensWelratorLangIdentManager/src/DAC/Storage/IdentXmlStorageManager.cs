/*
 * Keeps the XML parts that hold the idents of one ident container and writes them back to its
 * storage object. LoadParts wraps every stored part into AllPartsRaw on first access, and
 * CurrentPartMapping picks the part for each ident, creating parts on demand. Changes are tracked
 * in DirtyParts and ManagerIsDirty. Flush then reorganizes if needed and writes, in order, the
 * dirty parts, the next free part id, the container payload and the fixed-index-link metadata.
 * Undo and redo run GetDetailedUndoInfo_FromXmlPartChanges first, then the TEMPORARY_ delete,
 * change and create steps, and end with TEMPORARY_FinalizeUndoRedo, which clears the dirty list so
 * the undone state is not flushed again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.BL;
using Siemens.Automation.XRef.BL.Model.Interfaces;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Graph;
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.StorageIdent;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentLink.Data;
using Siemens.Welrator.Lang.IdentManager.DOL.Model;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Symbols.Symbols;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Data;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
	internal sealed class IdentXmlStorageManager : IIdentXmlStorageManager, IIdentXmlStorageManager_Undo, IStorageIdentRepository, IXmlPartRepository, IPartMappingContext
	{
		/// <summary>
		/// Adds InitValue change notifications during undo for block-access idents whose extended
		/// attributes changed and whose "no member" state differs between the current and the
		/// reloaded ident.
		/// </summary>
		internal static class UndoIdentChangeEvaluator
		{
			/// <summary>
			/// Each guard returns early, so a notification is raised only when all three hold. For
			/// example, a block access that goes from MemberNotFound to a valid state gets both the
			/// extended and the plain InitValue change on IdentToBeChanged.
			/// </summary>
			public static void EvaluateIdentChanges(IIdentEventDispatcher eventDispatcher, XmlPartIdentChanges.XmlPartIdentChangeInfo changeInfo)
			{
				if (!(changeInfo.NewLoadedIdent is IBlockAccess))
				{
					return;
				}
				if (!changeInfo.ChangeKinds.HasFlag(BaseIdentAttributes.ExtendedAttributes))
				{
					return;
				}
				// TEMPORARY_ChangedIdentsUndoRedo calls this before CopyDataFrom, so
				// IdentToBeChanged still carries its state from before the copy when the two are
				// compared here.
				if (IdentStateIndicatesNoMember(changeInfo.IdentToBeChanged) == IdentStateIndicatesNoMember(changeInfo.NewLoadedIdent))
				{
					return;
				}
				eventDispatcher.AddChangedIdent(changeInfo.IdentToBeChanged, NotificationType.Change, ExtendedIdentChangeTypes.InitValue);
				eventDispatcher.AddChangedIdent(changeInfo.IdentToBeChanged, NotificationType.Change, IdentChangeTypes.InitValue);
			}

			/// <summary>
			/// True when either Invalid or MemberNotFound is set in the ident state.
			/// </summary>
			private static bool IdentStateIndicatesNoMember(IIdent ident)
			{
				return ident.IdentState.HasAny(IdentStates.Invalid | IdentStates.MemberNotFound);
			}
		}

		/// <summary>
		/// Process-wide part mapping strategy, changed only through SetPartMapping. The constructor
		/// uses it as the mapping to build and compares it with the strategy stored in the
		/// container; a mismatch sets NeedsReorg. Only "bytype" and "bycapacity" are accepted by
		/// the constructor.
		/// </summary>
		internal static string s_PartMapping = "bytype";

		/// <summary>
		/// Options string for the part mapping, set together with s_PartMapping and exposed through
		/// PartMappingOpts.
		/// </summary>
		private static string s_PartMappingOpts = "";

		/// <summary>
		/// Set by LoadParts and cleared by UnloadContent; while true, LoadParts with DontReload
		/// returns at once.
		/// </summary>
		private bool m_LoadedParts;

		/// <summary>
		/// Cached next part id; a negative value means "not read yet", and the NextFreeXmlPartId
		/// getter then reads it from the container.
		/// </summary>
		private XmlPartId m_NextFreeXmlPartId;

		/// <summary>
		/// Created lazily by the FixedIndexLinkCollectionService property, set to null by
		/// UnloadContent and replaced by the two FILC reload methods.
		/// </summary>
		private IFixedIndexLinkCollectionService m_FixedIndexLinkCollectionService;

		private readonly IBaseIdentManagerPrivate m_IdentManagerPrivate;

		/// <summary>
		/// Consulted on every XmlPartHandler_SupportsIdentType call; when it returns false, no
		/// ident type is treated as stored in XML parts.
		/// </summary>
		private readonly Func<bool> m_CanWorkWith;

		private readonly IIdentServiceProvider m_IdentServiceProvider;

		private readonly ISplTypeSerializerFactory m_TypeSerializerFactory;

		private readonly IdentManagerPerformanceCounter m_IMPerformanceCounter;

		/// <summary>
		/// Null when the container has no payload version; the public property maps null to an
		/// empty string.
		/// </summary>
		private string m_StoredNamespaceOfContextObject;

		/// <summary>
		/// Loaded part wrappers keyed by part id. It is filled by LoadParts, CreatePart and undo
		/// handling, and emptied by UnloadContent.
		/// </summary>
		internal IDictionary<XmlPartId, IdentXmlPart> AllPartsRaw { get; }

		/// <summary>
		/// Parts waiting to be written. LoadParts and UnloadContent refuse to run while this list
		/// is not empty, because clearing AllPartsRaw would lose their changes.
		/// </summary>
		internal List<IdentXmlPart> DirtyParts { get; }

		public bool ImplicitLoadAllowed { get; private set; }

		internal IPartMapping CurrentPartMapping { get; }

		public string StoredNamespaceOfContextObject => m_StoredNamespaceOfContextObject ?? string.Empty;

		public IFixedIndexLinkCollectionService FixedIndexLinkCollectionService
		{
			// On first access the service is built on the container and filled from the stored
			// FILC metadata payload, so reading this property can load that payload.
			get
			{
				if (m_FixedIndexLinkCollectionService == null)
				{
					m_FixedIndexLinkCollectionService = new FixedIndexLinkCollectionService(IdentContainer);
					LoadFilcMeta(m_FixedIndexLinkCollectionService);
				}
				return m_FixedIndexLinkCollectionService;
			}
		}

		/// <summary>
		/// Only detaches the wrapper from this manager, removing it from the dirty list and from
		/// AllPartsRaw; the stored part is deleted by DeletePart, which calls this first.
		/// </summary>
		public void RemovePart_FromStorageManager(IdentXmlPart xmlPartObject)
		{
			if (xmlPartObject == null)
			{
				throw new ArgumentNullException("xmlPartObject");
			}
			// A part that belongs to another manager is rejected, so a wrong call cannot remove a
			// foreign entry that has the same part id.
			if (xmlPartObject.XmlStorageManager != this)
			{
				throw new XmlPartStorageException("Cannot delete part that does not belong to this XmlStorageManager: " + xmlPartObject.PartId);
			}
			if (DirtyParts.Contains(xmlPartObject))
			{
				DirtyParts.Remove(xmlPartObject);
			}
			AllPartsRaw.Remove(xmlPartObject.PartId);
			xmlPartObject.Detach();
		}

		/// <summary>
		/// Loads the parts if needed and returns null for an unknown id rather than throwing.
		/// </summary>
		public IIdentXmlPart ById(XmlPartId partId)
		{
			LoadParts();
			if (AllPartsRaw.ContainsKey(partId))
			{
				return AllPartsRaw[partId];
			}
			return null;
		}

		public void PostFlush()
		{
			IdentContainer.ResetCrossTargetCopyFlag();
		}

		/// <summary>
		/// Flush runs in a fixed order. Reorganization comes first, so the idents it re-registers
		/// sit in dirty parts before they are written. Dirty parts come next, and this step may
		/// delete empty parts and reserve nothing new. The next free part id follows, then the
		/// container payload, which is built from the current part mapping, and the FILC metadata
		/// last. All steps use the single storage version from GetXmlStorageVersion.
		/// </summary>
		public void Flush(bool flushContextObjectNamespace)
		{
			m_IMPerformanceCounter?.Increment(IdentManagerPerformanceCounter.Names.Flush, 1ul);
			// Counts the dirty parts before they are flushed, which includes any parts the flush
			// later deletes because they are empty.
			m_IMPerformanceCounter?.Increment(IdentManagerPerformanceCounter.Names.FlushedParts, (ulong)DirtyParts.Count);
			CheckFor_StorageReorganization();
			IIdentXmlStorageVersion xmlStorageVersion = GetXmlStorageVersion();
			FlushDirtyXmlParts(xmlStorageVersion);
			if (ManagerIsDirty)
			{
				ManagerIsDirty = false;
				FlushManagerData();
			}
			FlushIdentContainerPayload(xmlStorageVersion, flushContextObjectNamespace);
			StoreFilcMeta(xmlStorageVersion.StorageVersion);
		}

		/// <summary>
		/// Loads the wrappers first, then asks each one to load its own XML data.
		/// </summary>
		public void EnsureDataIsLoaded_OfAllXmlParts()
		{
			LoadParts();
			foreach (IdentXmlPart value in AllPartsRaw.Values)
			{
				value.EnsureDataIsLoaded();
			}
		}

		public override string ToString()
		{
			return "XmlStorageManager, XmlPartHost=[" + IdentContainer.InternalDebugIdentification + "], loaded Parts=" + PartCount;
		}

		/// <summary>
		/// With IfAlreadyLoadedThen set to reload, the wrappers are rebuilt from storage; this
		/// throws while dirty parts exist.
		/// </summary>
		public void LoadContent(IfAlreadyLoadedThen ialt = IfAlreadyLoadedThen.DontReload)
		{
			LoadParts(ialt);
		}

		/// <summary>
		/// Linear search over the loaded parts; the first part that knows the ref id wins, and null
		/// is returned when none does.
		/// </summary>
		public IIdent IdentByRefIdent(RefId refId)
		{
			LoadParts();
			foreach (IdentXmlPart value in AllPartsRaw.Values)
			{
				IIdentPrivate identPrivate = value.IdentByRefId(refId);
				if (identPrivate != null)
				{
					return identPrivate;
				}
			}
			return null;
		}

		/// <summary>
		/// Refuses to unload while anything is unsaved, and the exception message lists the reasons
		/// and each dirty part. After unloading, the next access reloads the parts and FILC data
		/// from storage.
		/// </summary>
		public void UnloadContent()
		{
			if (ManagerIsDirty || DirtyParts.Count != 0)
			{
				string message = "UnloadContent called on dirty XmlStorageManager" + Environment.NewLine;
				if (ManagerIsDirty)
				{
					message += "Reason: Manager is dirty";
				}
				if (DirtyParts.Count > 0)
				{
					message = message + "Reason: Dirty Parts present" + Environment.NewLine;
					message += (from p in DirtyParts
						select "\t" + p.ToString() + Environment.NewLine).Join("");
				}
				throw new XmlPartStorageException(message);
			}
			m_LoadedParts = false;
			AllPartsRaw.Clear();
			// Dropping the FILC service makes the property rebuild it from the stored payload on
			// next access.
			m_FixedIndexLinkCollectionService = null;
		}

		/// <summary>
		/// Loading first means a later first-time LoadParts cannot clear AllPartsRaw and replace
		/// this new wrapper with another one built from storage.
		/// </summary>
		internal IdentXmlPart CreatePart()
		{
			LoadContent();
			IdentXmlPart identXmlPart = CreatePartCore();
			RegisterXmlPartObject(identXmlPart);
			return identXmlPart;
		}

		/// <summary>
		/// The wrapper is removed from the manager before the stored part is deleted; DoNothing
		/// means a dirty part is deleted without being written first.
		/// </summary>
		internal void DeletePart(IdentXmlPart part)
		{
			RemovePart_FromStorageManager(part);
			part.Delete(IfPartIsDirtyThen.DoNothing);
		}

		internal void SetManagerDirty()
		{
			ManagerIsDirty = true;
		}

		internal bool ManagerIsDirty { get; private set; }

		/// <summary>
		/// Returns the current next id and advances the counter. For example, a counter of 5
		/// returns 5 and leaves 6. The manager is marked dirty so that Flush writes 6 back through
		/// FlushManagerData.
		/// </summary>
		private XmlPartId ReserveXmlPartId()
		{
			XmlPartId nextFreeXmlPartId = NextFreeXmlPartId;
			NextFreeXmlPartId += 1;
			SetManagerDirty();
			return nextFreeXmlPartId;
		}

		/// <summary>
		/// Reading this property loads the parts if they are not loaded yet.
		/// </summary>
		internal int PartCount
		{
			get
			{
				LoadParts();
				return AllPartsRaw.Count;
			}
		}

		/// <summary>
		/// LoadParts throws if two storage objects report the same id, because Dictionary.Add
		/// rejects duplicate keys.
		/// </summary>
		private void LoadParts(IfAlreadyLoadedThen ialt = IfAlreadyLoadedThen.DontReload)
		{
			if (m_LoadedParts && ialt == IfAlreadyLoadedThen.DontReload)
			{
				return;
			}
			// A reload would clear AllPartsRaw and discard the in-memory changes of dirty parts,
			// so it is refused.
			if (DirtyParts.Count != 0)
			{
				throw new IdentStorageManagerException("Cannot perform LoadParts() since there are dirty parts that would be just lost");
			}
			m_LoadedParts = true;
			AllPartsRaw.Clear();
			foreach (IPartStorageObject item in AllPartsViaRelation())
			{
				IdentXmlPart identXmlPart = CreateIdentXmlPart_FromStorageObject(item);
				AllPartsRaw.Add(identXmlPart.PartId, identXmlPart);
			}
		}

		internal IEnumerable<IPartStorageObject> AllPartsViaRelation()
		{
			return IdentContainer.GetParts();
		}

		private void RegisterXmlPartObject(IdentXmlPart xmlPart)
		{
			AllPartsRaw.Add(xmlPart.PartId, xmlPart);
		}

		/// <summary>
		/// Adds the part without checking for duplicates. The list is emptied by FlushDirtyXmlParts
		/// and TEMPORARY_FinalizeUndoRedo.
		/// </summary>
		public void RegisterDirtyPart(IdentXmlPart xmlPartObject)
		{
			DirtyParts.Add(xmlPartObject);
		}

		/// <summary>
		/// Writes the in-memory part id counter to the container. Flush calls this only when
		/// ManagerIsDirty is set.
		/// </summary>
		private void FlushManagerData()
		{
			IdentContainer.NextFreePartId = NextFreeXmlPartId;
		}

		/// <summary>
		/// Works on a copy of the list because DeletePart removes entries from DirtyParts during
		/// the loop. A part with no elements that is not already being deleted is removed from
		/// storage and reported to the mapping; every other part writes its XML.
		/// </summary>
		private void FlushDirtyXmlParts(IIdentXmlStorageVersion payloadVersion)
		{
			if (DirtyParts.Count == 0)
			{
				return;
			}
			IdentXmlPart[] dirtyPartsCopy = DirtyParts.ToArray();
			foreach (IdentXmlPart part in dirtyPartsCopy)
			{
				if (part.GetElementCount() == 0 && !part.IsDeleting)
				{
					DeletePart(part);
					CurrentPartMapping.OnIdentPartDeleted(part.PartId);
				}
				else
				{
					part.Flush(payloadVersion);
				}
			}
			DirtyParts.Clear();
		}

		/// <summary>
		/// Checks only the parts already in AllPartsRaw and does not trigger LoadParts.
		/// </summary>
		public CheckResult CheckConsistency()
		{
			return CheckResult.Merge(AllPartsRaw.Values.Select((IdentXmlPart a) => a.CheckConsistency()));
		}

		/// <summary>
		/// A negative cache value makes the next NextFreeXmlPartId read go back to the container.
		/// </summary>
		private void ReloadNextFreePartId()
		{
			m_NextFreeXmlPartId = (XmlPartId)(-1);
		}

		/// <summary>
		/// All dependencies are required. The part id counter starts uncached, and the performance
		/// counter exists only when globally enabled.
		/// </summary>
		internal IdentXmlStorageManager(IManagerStorageObject xmlPartHost, IBaseIdentManagerPrivate identManagerPrivate, Func<bool> canWorkWith, IIdentServiceProvider isp, ISplTypeSerializerFactory typeSerializerFactory)
		{
			m_IdentManagerPrivate = identManagerPrivate ?? throw new ArgumentNullException("identManagerPrivate");
			m_CanWorkWith = canWorkWith ?? throw new ArgumentNullException("canWorkWith");
			m_IdentServiceProvider = isp ?? throw new ArgumentNullException("isp");
			m_TypeSerializerFactory = typeSerializerFactory ?? throw new ArgumentNullException("typeSerializerFactory");
			ImplicitLoadAllowed = true;
			IdentContainer = xmlPartHost ?? throw new ArgumentNullException("xmlPartHost");
			AllPartsRaw = new Dictionary<XmlPartId, IdentXmlPart>();
			DirtyParts = new List<IdentXmlPart>();
			m_NextFreeXmlPartId = (XmlPartId)(-1);
			if (IdentManagerPerformanceCounter.s_EnableIMPerformanceCounter)
			{
				m_IMPerformanceCounter = IdentManagerPerformanceCounter.Get("GLOBAL");
			}
			// LoadPartMappingData always returns s_PartMapping as the strategy, so the switch
			// below builds the process-wide mapping. The flag records that the stored strategy was
			// different and a reorganization is due at the next Flush.
			Tuple<string, bool> tuple = LoadPartMappingData(IdentContainer.PartMappingStrategy);
			NeedsReorg = tuple.Item2;
			CurrentPartMapping = tuple.Item1 switch
			{
				"bytype" => new ByIdentTypePartMapping(this, new PartMappingLoader()), 
				"bycapacity" => new ByCapacityPartMapping(this, new PartMappingLoader()), 
				_ => throw new IdentManagerException("failed to load part mapping: " + tuple.Item1), 
			};
			// The stored namespace is read once here and again only through
			// UpdateStoredNamespaceOfContextObject or a payload flush.
			m_StoredNamespaceOfContextObject = LoadStoredNamespaceOfContextObject();
		}

		/// <summary>
		/// Returns null when the stored payload version is empty; otherwise it picks the payload
		/// reader that matches that version and reads the namespace from the payload.
		/// </summary>
		private string LoadStoredNamespaceOfContextObject()
		{
			Version payLoadVersion = IdentContainer.PayLoadVersion;
			if (string.IsNullOrEmpty(payLoadVersion.ToString()))
			{
				return null;
			}
			IIdentXmlStorageVersion instance = IdentXmlStorageVersion.GetInstance(payLoadVersion);
			return m_IdentServiceProvider.GetIdentContainerXmlService<IIdentContainerPayloadReader>(instance).ReadStoredNamespaceOfContextObject(IdentContainer.PayLoad);
		}

		/// <summary>
		/// An empty stored strategy counts as "bytype". For example, a stored "bycapacity" with
		/// s_PartMapping "bytype" gives ("bytype", true), and an empty stored value with "bytype"
		/// gives ("bytype", false).
		/// </summary>
		private static Tuple<string, bool> LoadPartMappingData(string pmStrategy)
		{
			bool item = false;
			string partMappingStrategy = pmStrategy;
			if (string.IsNullOrEmpty(partMappingStrategy))
			{
				partMappingStrategy = "bytype";
			}
			if (partMappingStrategy != s_PartMapping)
			{
				partMappingStrategy = s_PartMapping;
				item = true;
			}
			return new Tuple<string, bool>(partMappingStrategy, item);
		}

		/// <summary>
		/// Sets ImplicitLoadAllowed to false until the returned object is disposed. Scopes are not
		/// counted, so disposing any one of them sets it back to true.
		/// </summary>
		internal IDisposable DisallowImplicitLoad()
		{
			ImplicitLoadAllowed = false;
			return Siemens.Welrator.PlcLanguages.Utilities.OnDispose.Invoke(delegate
			{
				ImplicitLoadAllowed = true;
			});
		}

		/// <summary>
		/// The writer decides from the stored and wanted namespaces and the mapping whether
		/// anything must be written. If nothing must be written, the payload, its version and the
		/// cached namespace stay unchanged.
		/// </summary>
		private void FlushIdentContainerPayload(IIdentXmlStorageVersion payloadVersion, bool flushContextObjectNamespace)
		{
			IIdentContainerPayloadWriter identContainerXmlService = m_IdentServiceProvider.GetIdentContainerXmlService<IIdentContainerPayloadWriter>(payloadVersion);
			string contextObjectNamespaceToStore = GetContextObjectNamespaceToStore(flushContextObjectNamespace);
			RequiredDataAndServicesForIdentContainerStore requiredDataAndServicesForIdentContainerStore = new RequiredDataAndServicesForIdentContainerStore(StoredNamespaceOfContextObject, contextObjectNamespaceToStore, CurrentPartMapping);
			if (!identContainerXmlService.IsStoreNeeded(requiredDataAndServicesForIdentContainerStore))
			{
				return;
			}
			MemoryStream memoryStream = new MemoryStream();
			XmlWriter xmlWriter = ((Stream)memoryStream).GetXmlWriter();
			identContainerXmlService.Store(xmlWriter, requiredDataAndServicesForIdentContainerStore);
			xmlWriter.Flush();
			// The stream is rewound before it is handed to the container so that readers start at
			// the first byte.
			memoryStream.Seek(0L, SeekOrigin.Begin);
			IdentContainer.PayLoad = memoryStream;
			IdentContainer.PayLoadVersion = payloadVersion.StorageVersion;
			// The cached namespace is updated only after a store, so it always matches what was
			// last written or read.
			m_StoredNamespaceOfContextObject = contextObjectNamespaceToStore;
		}

		/// <summary>
		/// If flushContextObjectNamespace is true, the live namespace of the context object is
		/// used. Otherwise the previously stored value is kept, or an empty string is used when
		/// none is stored.
		/// </summary>
		private string GetContextObjectNamespaceToStore(bool flushContextObjectNamespace)
		{
			string contextObjectNamespace = string.Empty;
			if (flushContextObjectNamespace)
			{
				contextObjectNamespace = m_IdentManagerPrivate.Context.NamespaceOfContextObject;
			}
			else if (!string.IsNullOrEmpty(m_StoredNamespaceOfContextObject))
			{
				contextObjectNamespace = m_StoredNamespaceOfContextObject;
			}
			return contextObjectNamespace;
		}

		/// <summary>
		/// Calls to this method are removed by the compiler in builds without the DEBUG symbol. It
		/// validates a non-empty container payload against its schema.
		/// </summary>
		[Conditional("DEBUG")]
		private void CheckSchema_OfPartmappingPayload()
		{
			string payloadXml = PartMappingLoader.Load(IdentContainer.PayLoad);
			if (payloadXml.Length > 0)
			{
				IdentManagerXmlSchemaHandler.CheckIdentContainerPayloadXml(payloadXml, false);
			}
		}

		/// <summary>
		/// Builds the list of parts affected by an undo and collects per-ident change info from
		/// them. It also brings AllPartsRaw in line with the undone storage by dropping deleted
		/// parts and wrapping created ones.
		/// </summary>
		public XmlPartIdentChanges GetDetailedUndoInfo_FromXmlPartChanges(UndoChangesForIdentContainer undoChanges)
		{
			List<XmlPartId> changedParts = new List<XmlPartId>();
			changedParts.AddRange(undoChanges.ChangedParts);
			// When the FILC metadata changed, the parts of idents whose link metadata differs are
			// added. The new FILC service also replaces the old one here.
			if (undoChanges.FilcMetaChanged)
			{
				ReloadFILCMetaForUndo(changedParts);
			}
			// Adds the parts of idents that use external objects whose links changed. The extended
			// list is written back into undoChanges.
			GetUndoChangeInfoCausedByLinkChanges(undoChanges.ChangedExternalLinks, changedParts);
			undoChanges.ChangedParts = changedParts;
			XmlPartIdentChanges xmlPartIdentChanges = new XmlPartIdentChanges(undoChanges.AllPartChanges);
			// Deleted parts contribute their removal changes before they leave the map; ids that
			// were never loaded are skipped.
			foreach (XmlPartId deletedPart in undoChanges.DeletedParts)
			{
				if (AllPartsRaw.ContainsKey(deletedPart))
				{
					AllPartsRaw[deletedPart].AddChangesDueToDeletionTo(xmlPartIdentChanges);
					AllPartsRaw.Remove(deletedPart);
				}
			}
			// Indexes the current storage objects by id. A created part id missing from storage
			// makes the indexer below throw KeyNotFoundException.
			Dictionary<XmlPartId, IPartStorageObject> dictionary = new Dictionary<XmlPartId, IPartStorageObject>();
			foreach (IPartStorageObject item in AllPartsViaRelation())
			{
				dictionary.Add(item.Id, item);
			}
			foreach (XmlPartId createdPart in undoChanges.CreatedParts)
			{
				if (!AllPartsRaw.ContainsKey(createdPart))
				{
					IPartStorageObject partStorageObj = dictionary[createdPart];
					IdentXmlPart identXmlPart = CreateIdentXmlPart_FromStorageObject(partStorageObj);
					AllPartsRaw.Add(identXmlPart.PartId, identXmlPart);
				}
				AllPartsRaw[createdPart].AddChangesDueToCreationTo(xmlPartIdentChanges);
			}
			// Parts that were deleted in the same undo are skipped, because their wrappers were
			// already removed above. Every other changed id must be in AllPartsRaw, or the indexer
			// throws.
			foreach (XmlPartId item2 in changedParts)
			{
				if (!undoChanges.DeletedParts.Contains(item2))
				{
					AllPartsRaw[item2].AddChangesTo(xmlPartIdentChanges);
				}
			}
			return xmlPartIdentChanges;
		}

		/// <summary>
		/// Idents in parts that were deleted as a whole are not deregistered, since those parts are
		/// already gone from the map. Every ident is still flagged as deleted, and the ident
		/// manager is told without raising the event at once.
		/// </summary>
		public IIdentEventDispatcher TEMPORARY_DeleteIdentsUndoRedo(XmlPartIdentChanges changes)
		{
			IList<IIdent> deletedIdents = changes.DeletedIdents;
			foreach (DOL.IdentBl.Ident item in deletedIdents.Cast<DOL.IdentBl.Ident>())
			{
				if (!changes.PartChanges.DeletedParts.Contains(item.StorageIdentifier.PartId))
				{
					GetAppropriateXmlPartForIdent(item, IfNotExistingThen.Throw).DeregisterIdent(item, insideUndo: true);
				}
				item.IsDeleted = true;
			}
			return ((Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager)m_IdentManagerPrivate).OnIdentDeleted(NotificationType.Change, deletedIdents, raiseEvent: false);
		}

		/// <summary>
		/// Each changed ident is evaluated for the special InitValue notification before its data
		/// is overwritten with the reloaded ident.
		/// </summary>
		public void TEMPORARY_ChangedIdentsUndoRedo(XmlPartIdentChanges changes, IIdentEventDispatcher eventDispatcher)
		{
			foreach (XmlPartIdentChanges.XmlPartIdentChangeInfo changedIdent in changes.ChangedIdents)
			{
				DOL.IdentBl.Ident ident = (DOL.IdentBl.Ident)changedIdent.NewLoadedIdent;
				DOL.IdentBl.Ident ident2 = (DOL.IdentBl.Ident)changedIdent.IdentToBeChanged;
				UndoIdentChangeEvaluator.EvaluateIdentChanges(eventDispatcher, changedIdent);
				ident2.CopyDataFrom(ident);
				// When extended attributes changed, the temporary ident state is reset to
				// Undefined.
				if (changedIdent.ChangeKinds.HasFlag(BaseIdentAttributes.ExtendedAttributes))
				{
					ident2.TempIdentState = IdentStates.Undefined;
				}
				eventDispatcher.AddChangedIdent(ident2, NotificationType.Change, ToIdentChangeTypes(changedIdent.ChangeKinds));
				eventDispatcher.AddChangedIdent(ident2, NotificationType.Change, ToExtendedIdentChangeTypes(changedIdent.ChangeKinds));
			}
		}

		/// <summary>
		/// Idents inside newly created parts are not registered, because those parts were wrapped
		/// from storage and already hold them. Registering them again would throw for duplicates.
		/// </summary>
		public IIdentEventDispatcher TEMPORARY_CreatedIdentsUndoRedo(XmlPartIdentChanges changes)
		{
			IList<IIdent> createIdents = changes.CreateIdents;
			foreach (DOL.IdentBl.Ident item in createIdents.Cast<DOL.IdentBl.Ident>())
			{
				if (!changes.PartChanges.CreatedParts.Contains(item.StorageIdentifier.PartId))
				{
					RegisterIdent(item, insideUndo: true);
				}
			}
			return ((Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager)m_IdentManagerPrivate).OnIdentCreated(NotificationType.Change, createIdents);
		}

		/// <summary>
		/// Finalizes each part touched during undo and reloads the mapping and the cached part id
		/// from storage. Clearing DirtyParts means the next Flush does not write these parts back.
		/// </summary>
		public void TEMPORARY_FinalizeUndoRedo()
		{
			foreach (IdentXmlPart dirtyPart in DirtyParts)
			{
				dirtyPart.FinalizeUndoRedo();
			}
			CurrentPartMapping.Reload();
			ReloadNextFreePartId();
			DirtyParts.Clear();
		}

		public void UpdateStoredNamespaceOfContextObject()
		{
			m_StoredNamespaceOfContextObject = LoadStoredNamespaceOfContextObject();
		}

		/// <summary>
		/// The new FILC service is compared with the current one before it replaces it, so the
		/// parts of affected idents can be marked changed.
		/// </summary>
		private void ReloadFILCMetaForUndo(List<XmlPartId> allChangedParts)
		{
			IFixedIndexLinkCollectionService fixedIndexLinkCollectionService = new FixedIndexLinkCollectionService(IdentContainer);
			LoadFilcMeta(fixedIndexLinkCollectionService);
			GetUndoChangeInfoCausedByFilcMetaChange(m_FixedIndexLinkCollectionService, fixedIndexLinkCollectionService, allChangedParts);
			m_FixedIndexLinkCollectionService = fixedIndexLinkCollectionService;
		}

		public void ReloadFILCMeta()
		{
			IFixedIndexLinkCollectionService fixedIndexLinkCollectionService = new FixedIndexLinkCollectionService(IdentContainer);
			LoadFilcMeta(fixedIndexLinkCollectionService);
			m_FixedIndexLinkCollectionService = fixedIndexLinkCollectionService;
		}

		private void GetUndoChangeInfoCausedByFilcMetaChange(IFixedIndexLinkCollectionService currentFilc, IFixedIndexLinkCollectionService newFilc, List<XmlPartId> allChangedParts)
		{
			// The current service is still null if the property was never read. In that case no
			// comparison is possible and no parts are added.
			if (currentFilc == null || newFilc == null)
			{
				return;
			}
			// Each differing ref id that resolves to an ident adds that ident's part once; ref ids
			// without an ident are ignored.
			foreach (RefId item in currentFilc.CompareMetaInformation(newFilc))
			{
				IIdent ident = FindIdentByRefId(item, IfNotFoundThen.ReturnNull);
				if (ident != null)
				{
					IIdentXmlPart appropriateXmlPartForIdent = GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.Throw);
					if (!allChangedParts.Contains(appropriateXmlPartForIdent.PartId))
					{
						allChangedParts.Add(appropriateXmlPartForIdent.PartId);
					}
				}
			}
		}

		/// <summary>
		/// For every ident index registered as a FILC user, the ident is fetched from the ident
		/// manager and its type-reference closure is rebuilt against the current FILC service.
		/// </summary>
		public void TEMPORARY_UpdateIdentDataDueToFILCMetaReload()
		{
			foreach (int allUser in FixedIndexLinkCollectionService.GetAllUsers())
			{
				IIdentInternal identInternal = (IIdentInternal)((IBaseIdentManager)m_IdentManagerPrivate).Get(allUser);
				IdentBusinessLogics identBl = ((IIdentPrivate)identInternal).IdentBl;
				m_IdentServiceProvider.GetIdentXmlService<ISynchronizeIdents>(identBl, GetXmlStorageVersion()).HandleTRefClosure(identInternal, FixedIndexLinkCollectionService);
			}
		}

		/// <summary>
		/// Finds the part that stores the ident. The ident must be an IIdentPrivate, or the cast
		/// throws.
		/// </summary>
		public IIdentXmlPart GetAppropriateXmlPartForIdent(IIdent ident, IfNotExistingThen inet)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			IdentBusinessLogics identBl = ((IIdentPrivate)ident).IdentBl;
			// For an ident type not stored in XML, ReturnNull gives null, while both CreateIt and
			// Throw throw.
			if (!XmlPartHandler_SupportsIdentType(identBl))
			{
				switch (inet)
				{
				case IfNotExistingThen.CreateIt:
					throw new XmlPartStorageException("Cannot create XmlPart for ident type=" + ident.GetType());
				case IfNotExistingThen.ReturnNull:
					return null;
				case IfNotExistingThen.Throw:
					throw new XmlPartStorageException("Failed to get XmlPart for ident type=" + ident.GetType());
				default:
					throw new ArgumentException("Failed to handle enum value:" + inet, "inet");
				}
			}
			// The mapping picks the part id from the ident's business logics, and ById loads the
			// parts if needed.
			XmlPartId xmlPartId = CurrentPartMapping.XmlPartId_ForIdentBusinessLogics(identBl);
			IIdentXmlPart existingPart = ById(xmlPartId);
			if (existingPart != null)
			{
				return existingPart;
			}
			switch (inet)
			{
			case IfNotExistingThen.CreateIt:
				// CreateIt creates a new part through CreatePart, which reserves the next free
				// part id.
				return CreatePart();
			case IfNotExistingThen.ReturnNull:
				return null;
			case IfNotExistingThen.Throw:
				throw new XmlPartStorageException("Failed to get XmlPart for ident type=" + ident.GetType());
			default:
				throw new ArgumentException("Failed to handle enum value:" + inet, "inet");
			}
		}

		/// <summary>
		/// Loads the parts, then searches them in dictionary order and returns the first hit. With
		/// Throw, a miss raises XmlPartStorageException; otherwise it returns null.
		/// </summary>
		public IIdent FindIdentByRefId(RefId refId, IfNotFoundThen inet)
		{
			LoadContent();
			foreach (IdentXmlPart value in AllPartsRaw.Values)
			{
				IIdentPrivate identPrivate = value.FindIdentByRefId(refId, IfNotFoundThen.ReturnNull);
				if (identPrivate != null)
				{
					return identPrivate;
				}
			}
			if (inet == IfNotFoundThen.Throw)
			{
				throw new XmlPartStorageException("failed to find ident with refId=" + refId);
			}
			return null;
		}

		/// <summary>
		/// Reading the property creates the FILC service when needed, so the check runs against the
		/// stored link metadata.
		/// </summary>
		public CheckResult PerformValidation_OnStoredRefIds_InsideFixedIndexHandling(Func<RefId, bool> presentFunc)
		{
			if (FixedIndexLinkCollectionService != null)
			{
				return FixedIndexLinkCollectionService.PerformCheck(presentFunc);
			}
			return new CheckResult();
		}

		/// <summary>
		/// Lazy and without loading: it yields the idents of the parts already in AllPartsRaw.
		/// Changing the dictionary while this runs throws InvalidOperationException, which is why
		/// Reorganize copies the result first.
		/// </summary>
		public IEnumerable<IIdent> AllIdents()
		{
			foreach (IdentXmlPart value in AllPartsRaw.Values)
			{
				foreach (IIdent item in value.AllIdents())
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns the live dictionary values without loading parts; callers that delete parts
		/// while iterating must copy it first.
		/// </summary>
		public IEnumerable<IIdentXmlPart> GetAllParts()
		{
			return AllPartsRaw.Values;
		}

		/// <summary>
		/// Unlike ReserveXmlPartId, this returns the current next id without advancing the counter,
		/// and only marks the manager dirty.
		/// </summary>
		public XmlPartId AssignNewXmlPartId()
		{
			SetManagerDirty();
			return NextFreeXmlPartId;
		}

		public IManagerStorageObject IdentContainer { get; }

		/// <summary>
		/// The setter only changes the cache. The container receives the value when
		/// FlushManagerData runs during Flush.
		/// </summary>
		public XmlPartId NextFreeXmlPartId
		{
			get
			{
				if (m_NextFreeXmlPartId < (XmlPartId)0)
				{
					m_NextFreeXmlPartId = IdentContainer.NextFreePartId;
				}
				return m_NextFreeXmlPartId;
			}
			set
			{
				m_NextFreeXmlPartId = value;
			}
		}

		/// <summary>
		/// Set in the constructor when the stored strategy differs from s_PartMapping, and cleared
		/// after the reorganization in Flush.
		/// </summary>
		public bool NeedsReorg { get; private set; }

		public string PartMappingOpts => s_PartMappingOpts;

		public Stream GetDataContainer()
		{
			return IdentContainer.PayLoad;
		}

		/// <summary>
		/// Throws when the ident's part does not exist.
		/// </summary>
		public void RemoveIdentFromStorage(IIdentPrivate ident)
		{
			GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.Throw).DeregisterIdent(ident, false);
		}

		/// <summary>
		/// Creates the ident's part if needed, and throws if the ident is already registered there.
		/// </summary>
		public void AddIdentToStorage(IIdentPrivate ident)
		{
			GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.CreateIt).RegisterIdent(ident, IfAlreadyRegisteredThen.Throw, false);
		}

		/// <summary>
		/// The part must exist. An ident that is already registered only marks its part dirty.
		/// </summary>
		public void UpdateIdentInStorage(IIdentPrivate ident)
		{
			GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.Throw).RegisterIdent(ident, IfAlreadyRegisteredThen.JustSetXmlPartDirty, false);
		}

		/// <summary>
		/// Refreshes the external-link data of a linked ident from the FILC service without marking
		/// the ident as changed in storage. Idents whose parent link is itself dirty are skipped.
		/// </summary>
		public void SynchronizeExternalLinkOfIdent(IIdent identBl, bool isRelevantForNotifications)
		{
			DOL.IdentBl.Ident ident = (DOL.IdentBl.Ident)identBl;
			if (ident.DirtyAttributes.HasFlag(GeneralIdentAttributes.ParentLink))
			{
				return;
			}
			// Change types and dirty attributes are snapshotted so that the link update can be
			// undone from their point of view.
			IdentChangeTypes changeTypes = ident.ChangeTypes;
			ExtendedIdentChangeTypes extendedChangeTypes = ident.ExtendedChangeTypes;
			IdentAttributes dirtyAttributes = new IdentAttributes(ident.DirtyAttributes);
			IIdentPrivate identPrivate = ident;
			if (identPrivate.StorageIdentifier.IsValid && identPrivate.StorageIdentifier.HasExternalLink)
			{
				ISynchronizeIdents identXmlService = m_IdentServiceProvider.GetIdentXmlService<ISynchronizeIdents>(ident.IdentBl, GetXmlStorageVersion());
				if (identXmlService == null)
				{
					return;
				}
				// The fixed index is looked up from the ident's ref id and the relation of its
				// external link, and the external object for that index provides the current
				// target.
				FixedIndex indexForIdent = FixedIndexLinkCollectionService.GetIndexForIdent((RefId)ident.RefId, identPrivate.StorageIdentifier.ExternalLinkId.Relation);
				IExternalObject externalDependencyForIndex = FixedIndexLinkCollectionService.GetExternalDependencyForIndex(indexForIdent);
				identXmlService.UpdateExternalLinkInIdent(ident, externalDependencyForIndex.Get(), indexForIdent);
				// When the update should not notify anyone, the change types set by
				// UpdateExternalLinkInIdent are rolled back.
				if (!isRelevantForNotifications)
				{
					ident.ChangeTypes = changeTypes;
					ident.ExtendedChangeTypes = extendedChangeTypes;
				}
				// Dirty attributes are always restored, so the link refresh alone never makes the
				// ident's part need a rewrite.
				ident.DirtyAttributes = dirtyAttributes;
			}
		}

		/// <summary>
		/// Changes the mapping strategy for every manager constructed afterwards, and for the
		/// strategy written by any later reorganizing Flush.
		/// </summary>
		public static void SetPartMapping(string partMappingIdentifier, string opts)
		{
			s_PartMapping = partMappingIdentifier;
			s_PartMappingOpts = opts;
		}

		/// <summary>
		/// Creates the container data object for a context object. It starts with empty payload and
		/// FILC versions, part id counter 0 and the "bytype" strategy, and is transient exactly
		/// when the context object is. The new object is then linked back to the context object.
		/// </summary>
		public static void CreateIdentManagerModelInstance(ICoreObject contextObject, string contextProviderGuid)
		{
			if (contextObject == null)
			{
				throw new ArgumentNullException("contextObject");
			}
			PEDictionary<string, object> value = new PEDictionary<string, object>
			{
				{
					"PayLoadVersion",
					string.Empty
				},
				{
					"ContextProviderGuid",
					contextProviderGuid
				},
				{
					"FilcMetaPayloadVersion",
					string.Empty
				},
				{
					"NextFreePartId",
					0
				},
				{
					"PartMappingStrategy",
					"bytype"
				}
			};
			IDictionary<Type, IDictionary> initializer = new PEDictionary<Type, IDictionary>
			{
				{
					typeof(IIdentContainerData),
					(IDictionary)value
				}
			};
			CreateParams createParams = new CreateParams
			{
				Transient = contextObject.IsTransient,
				Initializer = initializer
			};
			IdentContainerData.CreateInstance(contextObject.Context, null, createParams).AddLink(IdentContainerData.IdentContainerInverse, contextObject);
		}

		/// <summary>
		/// An ident type counts as stored in XML only while the predicate allows work and the
		/// service provider reports the type as stored in XML.
		/// </summary>
		public bool XmlPartHandler_SupportsIdentType(IdentBusinessLogics ibl)
		{
			if (m_CanWorkWith())
			{
				return m_IdentServiceProvider.IsStoredInXml(ibl);
			}
			return false;
		}

		/// <summary>
		/// Creates the ident's part if it does not exist, and throws if the ident is already
		/// registered.
		/// </summary>
		public void RegisterIdent(IIdentPrivate ident, bool insideUndo = false)
		{
			GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.CreateIt).RegisterIdent(ident, IfAlreadyRegisteredThen.Throw, insideUndo);
		}

		/// <summary>
		/// Only marks the ident's existing part dirty, and throws if the part does not exist.
		/// </summary>
		public void RegisterIdentChanged(IIdent ident)
		{
			GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.Throw).SetDirty();
		}

		/// <summary>
		/// Returns a null-object manager when XML part storage is not supported. Otherwise the
		/// manager gets a predicate that reads the root state on each call and returns false while
		/// a model upgrade is running.
		/// </summary>
		public static IIdentXmlStorageManager Create(Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager identManager, IIdentServiceProvider isp)
		{
			if (identManager == null)
			{
				throw new ArgumentNullException("identManager");
			}
			bool isSupported = IsXmlPartStorageSupported(identManager.Context);
			ISplTypeSerializerFactory splTypeSerializerFactory = SplTypes.GetTypeSystem(identManager.WorkingContext).GetSerializerFactory();
			return (!isSupported) ? new NullIdentXmlStorageManager() : new IdentXmlStorageManager(new ManagerStorageObjectUsingObjectFrame(identManager.CoreObject), identManager, () => (!identManager.Context.GetIdentManagerRootState().HasFlag(IdentManagerRootState.ModelUpgrade)) ? true : false, isp, splTypeSerializerFactory);
		}

		/// <summary>
		/// Reserving the id marks the manager dirty, so the advanced counter is persisted at the
		/// next Flush.
		/// </summary>
		private IdentXmlPart CreatePartCore()
		{
			IPartStorageObject xmlPart = IdentContainer.CreatePart(ReserveXmlPartId());
			return CreateIdentXmlPart_FromStorageObject(xmlPart);
		}

		/// <summary>
		/// Reorganization happens before the new strategy is written to the container, so a failing
		/// reorganization leaves NeedsReorg set.
		/// </summary>
		private void CheckFor_StorageReorganization()
		{
			if (NeedsReorg)
			{
				Reorganize();
				IdentContainer.PartMappingStrategy = s_PartMapping;
				NeedsReorg = false;
			}
		}

		/// <summary>
		/// Writes the FILC metadata only when the service is dirty. With links, a freshly written,
		/// rewound stream is stored. Without links, a non-empty stored payload is replaced by
		/// Stream.Null, and an empty one is stored as is. The version is updated in both cases.
		/// </summary>
		internal void StoreFilcMeta(Version payloadVersion)
		{
			if (!FixedIndexLinkCollectionService.IsDirty)
			{
				return;
			}
			Stream stream;
			if (FixedIndexLinkCollectionService.HasAnyLinks)
			{
				stream = new MemoryStream();
				XmlWriter xmlWriter = stream.GetXmlWriter();
				FixedIndexLinkCollectionService.WriteMetaInformation(xmlWriter);
				xmlWriter.Flush();
				stream.Flush();
				stream.Seek(0L, SeekOrigin.Begin);
			}
			else
			{
				stream = IdentContainer.FilcMetaPayload;
				if (stream.Length != 0)
				{
					stream = Stream.Null;
				}
			}
			IdentContainer.FilcMetaPayload = stream;
			IdentContainer.FilcMetaPayloadVersion = payloadVersion;
			FixedIndexLinkCollectionService.IsDirty = false;
		}

		/// <summary>
		/// Calls are removed by the compiler in builds without the DEBUG symbol; it validates a
		/// non-empty FILC payload against its schema.
		/// </summary>
		[Conditional("DEBUG")]
		private void CheckSchemaOf_FilcMetaPayload()
		{
			Stream filcMetaPayload = IdentContainer.FilcMetaPayload;
			if (filcMetaPayload.Length > 0)
			{
				IdentManagerXmlSchemaHandler.CheckIdentContainerFilcMetaPayloadXml(new StreamReader(filcMetaPayload).ReadToEnd(), false);
			}
		}

		private void LoadFilcMeta(IFixedIndexLinkCollectionService filcService)
		{
			Stream filcMetaPayload = IdentContainer.FilcMetaPayload;
			LoadFilcMetaCore(filcService, filcMetaPayload);
		}

		/// <summary>
		/// An empty payload leaves the service as it is; otherwise the payload is parsed into an
		/// XML document and handed over together with a namespace manager.
		/// </summary>
		internal static void LoadFilcMetaCore(IFixedIndexLinkCollectionService filcService, Stream filcMetaPayLoad)
		{
			if (filcMetaPayLoad.Length == 0L)
			{
				return;
			}
			SecureXmlDocument secureXmlDocument = new SecureXmlDocument();
			secureXmlDocument.Load(filcMetaPayLoad.GetXmlReader());
			XmlNamespaceManager reader = LoadFilcMetaCore_CreateNamespaceManager(secureXmlDocument);
			filcService.ReadMetaInformation(secureXmlDocument, reader);
		}

		/// <summary>
		/// Registers the prefix ns for the FILC metadata payload schema namespace on the document's
		/// name table.
		/// </summary>
		private static XmlNamespaceManager LoadFilcMetaCore_CreateNamespaceManager(SecureXmlDocument xd)
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xd.NameTable);
			xmlNamespaceManager.AddNamespace("ns", "http://schemas.siemens.com/Welrator/ES/14/IdentManager/ICFilcMetaPayload.xsd");
			return xmlNamespaceManager;
		}

		/// <summary>
		/// Rebuilds storage under the current mapping. The idents and parts are copied to lists
		/// first because DeletePart changes AllPartsRaw. Every part is then deleted and each ident
		/// is registered again, so it lands in the part the current mapping chooses.
		/// </summary>
		internal void Reorganize()
		{
			LoadParts();
			List<IIdent> idents = AllIdents().ToList();
			IIdentXmlPart[] parts = GetAllParts().ToList().ToArray();
			foreach (IIdentXmlPart part in parts)
			{
				DeletePart((IdentXmlPart)part);
			}
			foreach (IIdent item in idents)
			{
				RegisterIdent((IIdentPrivate)item);
			}
		}

		/// <summary>
		/// Every part wrapper is built with this manager as owner. RemovePart_FromStorageManager
		/// relies on that owner to reject foreign parts.
		/// </summary>
		private IdentXmlPart CreateIdentXmlPart_FromStorageObject(IPartStorageObject xmlPart)
		{
			return new IdentXmlPart(xmlPart, this, m_IdentManagerPrivate, m_IdentServiceProvider, m_TypeSerializerFactory, m_IMPerformanceCounter);
		}

		/// <summary>
		/// Every flush and service lookup in this class writes with the latest storage version.
		/// </summary>
		internal static IIdentXmlStorageVersion GetXmlStorageVersion()
		{
			return IdentXmlStorageVersion.Latest;
		}

		/// <summary>
		/// Converts stored attribute flags to public change types, starting from Init and ORing one
		/// type per set flag; several attributes map to the same type. For example, only Name and
		/// Comment set gives Init | Name | Comment.
		/// </summary>
		private static IdentChangeTypes ToIdentChangeTypes(IdentAttributes internals)
		{
			IdentChangeTypes identChangeTypes = IdentChangeTypes.Init;
			if (internals.HasFlag(BaseIdentAttributes.IdentModificationDate))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(BaseIdentAttributes.ExtendedAttributes))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(BaseIdentAttributes.Name))
			{
				identChangeTypes |= IdentChangeTypes.Name;
			}
			if (internals.HasFlag(BaseIdentAttributes.Comment))
			{
				identChangeTypes |= IdentChangeTypes.Comment;
			}
			if (internals.HasFlag(OperandAttributes.OperandType) || internals.HasFlag(OperandAttributes.ExternalOperandValue) || internals.HasFlag(OperandAttributes.TypeRId))
			{
				identChangeTypes |= IdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(ConstantAttributes.OperandValue) || internals.HasFlag(ConstantAttributes.SourceRId))
			{
				identChangeTypes |= IdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(LocalConstantAttributes.InitValue))
			{
				identChangeTypes |= IdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(TypeOperandAttributes.TypeRId))
			{
				identChangeTypes |= IdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(TypeOperandAttributes.IndirectOperandTrace))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(TypeOperandAttributes.ElementaryAccessType))
			{
				identChangeTypes |= IdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(TypeOperandAttributes.ComplexAccessType))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.NwInSrc))
			{
				identChangeTypes |= IdentChangeTypes.InstanceSource;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.BlockFullQualification))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.IndirectBlockTrace))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.LocalBlockReference))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(FbBlockAttributes.InstanceReuse))
			{
				identChangeTypes |= IdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(NamedValueTypeIdentAttributes.DefaultValue))
			{
				identChangeTypes |= IdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(NamedValueTypeIdentAttributes.TypeRId))
			{
				identChangeTypes |= IdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(NamedValueTypeIdentAttributes.AccessQualifier))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(NamedValueIdentAttributes.AccessQualifier))
			{
				identChangeTypes |= IdentChangeTypes.Comment;
			}
			if (internals.HasFlag(NamedValueIdentAttributes.ParameterKind))
			{
				identChangeTypes |= IdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(StorageAttributes.StorageOffset))
			{
				identChangeTypes |= IdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(StorageAttributes.StorageType))
			{
				identChangeTypes |= IdentChangeTypes.Init;
			}
			if (internals.HasFlag(WelratorStorageAttributes.StorageDimension))
			{
				identChangeTypes |= IdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(WelratorStorageAttributes.HardConfigReference))
			{
				identChangeTypes |= IdentChangeTypes.InstanceSource;
			}
			if (internals.HasFlag(WelratorStorageAttributes.UdtBitOffsetRelevance))
			{
				identChangeTypes |= IdentChangeTypes.InstanceSource;
			}
			if (internals.HasFlag(WelratorStorageAttributes.VariantOffsetRelevance))
			{
				identChangeTypes |= IdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(WelratorStorageAttributes.DeactivationReason))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(WelratorStorageAttributes.LockReason))
			{
				identChangeTypes |= IdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(WelratorStorageAttributes.ChecksumBasedLock))
			{
				identChangeTypes |= IdentChangeTypes.Init;
			}
			if (internals.HasFlag(WelratorStorageAttributes.Retentivity))
			{
				identChangeTypes |= IdentChangeTypes.Init;
			}
			if (internals.HasFlag(SimpleAttributes.InterfaceAccessEntry))
			{
				identChangeTypes |= IdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(DACPrivate.DataAbstraction.BlockAttributes.Pragma))
			{
				identChangeTypes |= IdentChangeTypes.Init;
			}
			if (internals.HasFlag(InterfaceAttributes.InterfaceAccessEntry))
			{
				identChangeTypes |= IdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.InterfaceTRef))
			{
				identChangeTypes |= IdentChangeTypes.InstanceSource;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.InterfaceType))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.EnumName))
			{
				identChangeTypes |= IdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.EnumValue))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.ParameterType))
			{
				identChangeTypes |= IdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(DataTypeBlockAttributes.InterfaceType))
			{
				identChangeTypes |= IdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(DbBlockAttributes.DataKind))
			{
				identChangeTypes |= IdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(DbBlockAttributes.SourceDbRefId))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(DbBlockAttributes.InterfaceTRef))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(DbBlockAttributes.OptimizedAccess))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(InstructionAttributes.Address))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			if (internals.HasFlag(InstructionAttributes.ComponentName))
			{
				identChangeTypes |= IdentChangeTypes.MainChanges;
			}
			return identChangeTypes;
		}

		/// <summary>
		/// Converts the same flags to extended change types, starting from None, and the mapping is
		/// not name for name. For example, Name sets IdentModificationDate, Comment sets Name and
		/// ParameterKind sets All. IndirectDbAttributes.InForm appears only in this mapping.
		/// </summary>
		private static ExtendedIdentChangeTypes ToExtendedIdentChangeTypes(IdentAttributes internals)
		{
			ExtendedIdentChangeTypes extendedIdentChangeTypes = ExtendedIdentChangeTypes.None;
			if (internals.HasFlag(BaseIdentAttributes.ExtendedAttributes))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.BlockAccess;
			}
			if (internals.HasFlag(BaseIdentAttributes.Name))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.IdentModificationDate;
			}
			if (internals.HasFlag(BaseIdentAttributes.Comment))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.Name;
			}
			if (internals.HasFlag(OperandAttributes.OperandType) || internals.HasFlag(OperandAttributes.ExternalOperandValue) || internals.HasFlag(OperandAttributes.TypeRId))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(ConstantAttributes.OperandValue) || internals.HasFlag(ConstantAttributes.SourceRId))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ConstantOperands;
			}
			if (internals.HasFlag(LocalConstantAttributes.InitValue))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(TypeOperandAttributes.TypeRId))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ExternalAccess;
			}
			if (internals.HasFlag(TypeOperandAttributes.IndirectOperandTrace))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.IdentReference;
			}
			if (internals.HasFlag(TypeOperandAttributes.ElementaryAccessType))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(TypeOperandAttributes.ComplexAccessType))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.None;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.NwInSrc))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.StructureRead;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.BlockFullQualification))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.BlockFullQualification;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.IndirectBlockTrace))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.IndirectBlockTrace;
			}
			if (internals.HasFlag(CodeBlockOperandAttributes.LocalBlockReference))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.LocalBlockReference;
			}
			if (internals.HasFlag(FbBlockAttributes.InstanceReuse))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(NamedValueTypeIdentAttributes.DefaultValue))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ExternalAccess;
			}
			if (internals.HasFlag(NamedValueTypeIdentAttributes.TypeRId))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(NamedValueTypeIdentAttributes.AccessQualifier))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.FinalAccessType;
			}
			if (internals.HasFlag(NamedValueIdentAttributes.AccessQualifier))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.Name;
			}
			if (internals.HasFlag(NamedValueIdentAttributes.ParameterKind))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.All;
			}
			if (internals.HasFlag(StorageAttributes.StorageOffset))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.BitOffset;
			}
			if (internals.HasFlag(StorageAttributes.StorageType))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.StorageType;
			}
			if (internals.HasFlag(WelratorStorageAttributes.StorageDimension))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ExternalAccess;
			}
			if (internals.HasFlag(WelratorStorageAttributes.HardConfigReference))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.HardConfigReference;
			}
			if (internals.HasFlag(WelratorStorageAttributes.UdtBitOffsetRelevance))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.FinalAccessType;
			}
			if (internals.HasFlag(WelratorStorageAttributes.VariantOffsetRelevance))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.None;
			}
			if (internals.HasFlag(WelratorStorageAttributes.DeactivationReason))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.Deactivation;
			}
			if (internals.HasFlag(WelratorStorageAttributes.LockReason))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(WelratorStorageAttributes.ChecksumBasedLock))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.Lock;
			}
			if (internals.HasFlag(WelratorStorageAttributes.Retentivity))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.None;
			}
			if (internals.HasFlag(SimpleAttributes.InterfaceAccessEntry))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InterfaceAccess;
			}
			if (internals.HasFlag(DACPrivate.DataAbstraction.BlockAttributes.Pragma))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.None;
			}
			if (internals.HasFlag(InterfaceAttributes.InterfaceAccessEntry))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ExternalAccess;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.InterfaceTRef))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.StructureRead;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.InterfaceType))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.IdentReference;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.EnumName))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.EnumValue))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InitValue;
			}
			if (internals.HasFlag(BlockInterfaceInfoAttributes.ParameterType))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.TypeOperand;
			}
			if (internals.HasFlag(IndirectDbAttributes.InForm))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.Deactivation;
			}
			if (internals.HasFlag(DataTypeBlockAttributes.InterfaceType))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(DbBlockAttributes.DataKind))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.InstanceType;
			}
			if (internals.HasFlag(DbBlockAttributes.OptimizedAccess))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ElementaryAccessType;
			}
			if (internals.HasFlag(DbBlockAttributes.InterfaceTRef))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.Lock;
			}
			if (internals.HasFlag(DbBlockAttributes.SourceDbRefId))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ComplexAccessType;
			}
			if (internals.HasFlag(InstructionAttributes.Address))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.IndirectBlockTrace;
			}
			if (internals.HasFlag(InstructionAttributes.ComponentName))
			{
				extendedIdentChangeTypes |= ExtendedIdentChangeTypes.ParameterKind;
			}
			return extendedIdentChangeTypes;
		}

		/// <summary>
		/// Instance entry point for the same check used by Create.
		/// </summary>
		public bool CheckCanUseXmlPartStorage(IIdentManagerContextInternal identManagerContext)
		{
			return IsXmlPartStorageSupported(identManagerContext);
		}

		/// <summary>
		/// The non-short-circuit &amp; evaluates both sides. Storage is supported only when the
		/// root is an ident container data object and no model upgrade is running.
		/// </summary>
		public static bool IsXmlPartStorageSupported(IIdentManagerContextInternal identManagerContext)
		{
			return ManagerStorageObjectUsingObjectFrame.CoreObject_IsInstanceOf_IdentContainerData(identManagerContext.IdentManagerRoot) & !identManagerContext.GetIdentManagerRootState().HasFlag(IdentManagerRootState.ModelUpgrade);
		}

		/// <summary>
		/// Handles each relation kind whose bit is set in ChangedLinkTypes, passing the matching
		/// list of changed objects.
		/// </summary>
		private void GetUndoChangeInfoCausedByLinkChanges(ExternalLinkChanges linkChanges, List<XmlPartId> allChangedParts)
		{
			if ((linkChanges.ChangedLinkTypes & RelationIdentifier.Tags) != 0)
			{
				GetUndoChangeInfoCausedByLinkChanges(linkChanges.ChangedTags, RelationIdentifier.Tags, allChangedParts);
			}
			if ((linkChanges.ChangedLinkTypes & RelationIdentifier.UserObjects) != 0)
			{
				GetUndoChangeInfoCausedByLinkChanges(linkChanges.ChangedTypes, RelationIdentifier.UserObjects, allChangedParts);
			}
			if ((linkChanges.ChangedLinkTypes & RelationIdentifier.UserConstants) != 0)
			{
				GetUndoChangeInfoCausedByLinkChanges(linkChanges.ChangedGlobalConstants, RelationIdentifier.UserConstants, allChangedParts);
			}
			if ((linkChanges.ChangedLinkTypes & RelationIdentifier.LibraryBlocks) != 0)
			{
				GetUndoChangeInfoCausedByLinkChanges(linkChanges.ChangedInstructions, RelationIdentifier.LibraryBlocks, allChangedParts);
			}
		}

		/// <summary>
		/// For each changed external object, every ident that uses it through the given relation
		/// adds its part once; ref ids without an ident are skipped.
		/// </summary>
		private void GetUndoChangeInfoCausedByLinkChanges(IEnumerable<ICoreObject> changedExternalObjects, RelationIdentifier relationIdentifier, List<XmlPartId> allChangedParts)
		{
			foreach (ICoreObject changedExternalObject in changedExternalObjects)
			{
				foreach (RefId usersOfExternalObject in FixedIndexLinkCollectionService.GetUsersOfExternalObject(new ExternalObjectUsingObjectFrame(changedExternalObject), relationIdentifier))
				{
					IIdent ident = FindIdentByRefId(usersOfExternalObject, IfNotFoundThen.ReturnNull);
					if (ident != null)
					{
						IIdentXmlPart appropriateXmlPartForIdent = GetAppropriateXmlPartForIdent(ident, IfNotExistingThen.Throw);
						if (!allChangedParts.Contains(appropriateXmlPartForIdent.PartId))
						{
							allChangedParts.Add(appropriateXmlPartForIdent.PartId);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports the XML payload size in bytes of each loaded part, keyed by part id; parts not
		/// yet loaded are not counted.
		/// </summary>
		public IIdentXmlPart_Statistics CalculateStatistics()
		{
			Dictionary<int, long> dictionary = new Dictionary<int, long>();
			foreach (IdentXmlPart value in AllPartsRaw.Values)
			{
				dictionary.Add((int)value.PartId, value.XmlPayloadStorageSize_InBytes);
			}
			return new IdentXmlPart_Statistics(dictionary);
		}

		/// <summary>
		/// Lazy. It yields the idents of the part mapped for the type, then, if requested, those of
		/// each subtype's mapped part. Types without a mapping are skipped.
		/// </summary>
		public IEnumerable<IIdent> IdentsByType(Type identType, bool includeSubTypes)
		{
			IdentBusinessLogics husk = IdentManagerInternalHelper.IdentType2IdentBL(identType, throwIfNotFound: false);
			if (CurrentPartMapping.HasMappingFor(husk))
			{
				foreach (IIdent item in EnumerateIdentsOfPart_ThatStoresIdentsOfType(husk))
				{
					yield return item;
				}
			}
			if (!includeSubTypes)
			{
				yield break;
			}
			foreach (Type subtypesOf in IdentStorageManager.GetSubtypesOf(identType))
			{
				husk = IdentManagerInternalHelper.IdentType2IdentBL(subtypesOf, throwIfNotFound: false);
				if (!CurrentPartMapping.HasMappingFor(husk))
				{
					continue;
				}
				foreach (IIdent item2 in EnumerateIdentsOfPart_ThatStoresIdentsOfType(husk))
				{
					yield return item2;
				}
			}
		}

		/// <summary>
		/// Returns the part mapped for the business logics, which the callers enumerate as idents;
		/// ById loads the parts first.
		/// </summary>
		private IIdentXmlPart EnumerateIdentsOfPart_ThatStoresIdentsOfType(IdentBusinessLogics ibl)
		{
			XmlPartId partId = CurrentPartMapping.XmlPartId_ForIdentBusinessLogics(ibl);
			return ById(partId);
		}
	}
}

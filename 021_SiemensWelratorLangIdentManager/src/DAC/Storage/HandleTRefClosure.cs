/*
 * Performs a closure step on the fixed-index link collection of an ident container when a TRef is
 * closed onto a closing object, then writes back the collection's meta information and, where it
 * can, refreshes the business logic of the affected idents. HandleTRefClose first checks that the
 * closing object is already linked from the root object through the reverse relation, and that
 * check stores the object's index in the TRefClosureInfo. Only after that does it build a strategy
 * and run PerformTRefClosure. The strategy is chosen on each call from storageFullyLoaded. With a
 * loaded storage it works through the XML storage manager and updates each returned ident,
 * otherwise it loads and writes the meta payload directly on the container object and skips the
 * ident update.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.AlarmServices.Interfaces.DOL;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.TRefClosure.Interface;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
	internal static class HandleTRefClosure
	{
		/// <summary>
		/// Returns true without changing anything when the closing object is not found under the
		/// root object's reverse relation, and false after the closure has run. Only the
		/// loaded-storage strategy's constructor checks xmlStorageManager, so a null value is
		/// accepted while the storage is not fully loaded.
		/// </summary>
		internal static bool HandleTRefClose(TRefClosureInfo info, Func<bool> storageFullyLoaded, Func<RefId, IIdentPrivate> getIdentFunc, ICoreObject rootObject, IdentXmlStorageManager xmlStorageManager, IIdentServiceProvider serProvider, IIdentManagerContextInternal context)
		{
			 
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			if (storageFullyLoaded == null)
			{
				throw new ArgumentNullException("storageFullyLoaded");
			}
			if (getIdentFunc == null)
			{
				throw new ArgumentNullException("getIdentFunc");
			}
			if (rootObject == null)
			{
				throw new ArgumentNullException("rootObject");
			}
			if (serProvider == null)
			{
				throw new ArgumentNullException("serProvider");
			}
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			// This check must run before PerformTRefClosure, because it is what moves
			// info.ClosingObjectIndex from its initial -1 to the index that the link collection
			// service is given.
			if (!ExternalObjectIsAlreadyLinked_ToClosingObject(info, rootObject))
			{
				return true;
			}
			PerformTRefClosure(info, GetTRefClosureStrategy(storageFullyLoaded, getIdentFunc, rootObject, xmlStorageManager, serProvider));
			return false;
		}

		/// <summary>
		/// The order of steps matters: the service is obtained first, and the not-loaded strategy
		/// creates it and loads its meta at that point. The meta is flushed after the closure has
		/// changed it, and the not-loaded strategy drops its service on flush. The RefIds returned
		/// by the closure are then passed to the strategy for business-logic updates.
		/// </summary>
		private static void PerformTRefClosure(TRefClosureInfo info, IHandleTRefClosureStrategy handleStrategy)
		{
			IFixedIndexLinkCollectionService linkCollectionService = handleStrategy.GetLinkCollectionService();
			// Converts the model relation id into the object-frame relation identifier that the
			// link collection service takes.
			RelationIdentifier relationIdentifier = Model2OF.RelationId2RelationIdentifier(info.LinkingRelationId);
			System.Collections.Generic.IEnumerable<RefId> idents = linkCollectionService.HandleTRefClosure(new ExternalObjectUsingObjectFrame(info.Tref), info.ClosingObjectIndex, relationIdentifier);
			handleStrategy.FlushFilcMeta();
			handleStrategy.UpdateBlOfIdents(idents);
		}

		/// <summary>
		/// storageFullyLoaded is evaluated anew on each call, so the choice follows the storage
		/// state at closure time. The not-loaded strategy receives only the Version from the
		/// storage version object and treats rootObject as the ident container.
		/// </summary>
		private static IHandleTRefClosureStrategy GetTRefClosureStrategy(Func<bool> storageFullyLoaded, Func<RefId, IIdentPrivate> getIdentFunc, ICoreObject rootObject, IdentXmlStorageManager xmlStorageManager, IIdentServiceProvider serviceProvider)
		{
			IIdentXmlStorageVersion xmlStorageVersion = IdentXmlStorageManager.GetXmlStorageVersion();
			IHandleTRefClosureStrategy handleTRefClosureStrategy;
			if (storageFullyLoaded())
			{
				handleTRefClosureStrategy = new HandleTRefClosure_WhenStorageIsFullyLoaded(xmlStorageManager, getIdentFunc, serviceProvider, xmlStorageVersion);
			}
			else
			{
				handleTRefClosureStrategy = new HandleTRefClosure_WhenStorageIsNotFullyLoaded(rootObject, xmlStorageVersion.StorageVersion);
			}
			return handleTRefClosureStrategy;
		}

		/// <summary>
		/// Looks up the closing object in the root object's link collection under
		/// ReverseLinkingRelationId, not LinkingRelationId. When it is found, the index is written
		/// into info as a side effect.
		/// </summary>
		private static bool ExternalObjectIsAlreadyLinked_ToClosingObject(TRefClosureInfo info, ICoreObject rootObject)
		{
			int index;
			if (new LinkAbstractionUsingObjectFrame(new ManagerStorageObjectUsingObjectFrame(rootObject), info.ReverseLinkingRelationId).TryGetIndexOfObject(new ExternalObjectUsingObjectFrame(info.ClosingObject), out index))
			{
				info.ClosingObjectIndex = index;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Carries the objects of one closure request; ClosingObjectIndex stays -1 until
		/// ExternalObjectIsAlreadyLinked_ToClosingObject finds the closing object.
		/// </summary>
		internal sealed class TRefClosureInfo
		{
			internal ICoreObject Tref { get; }
			internal ICoreObject ClosingObject { get; }
			internal int ClosingObjectIndex { get; set; }
			internal ICoreObject LinkedObject { get; }

			internal RelationId LinkingRelationId { get; }

			/// <summary>
			/// Maps four known incoming relations to their counterpart relations; for example,
			/// SWObjectData2TypeOperandIdentContainerData becomes TypeOperandToProgramObj. Any
			/// other relation id is returned unchanged and is looked up as it is.
			/// </summary>
			internal RelationId ReverseLinkingRelationId
			{
				get
				{
					RelationId relationId = LinkingRelationId;
					if (relationId == IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData)
					{
						relationId = IdentContainerData.TypeOperandToProgramObj;
					}
					else if (relationId == IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData)
					{
						relationId = IdentContainerData.GlobalConstDataToTagData;
					}
					else if (relationId == IdentContainerData.InRelations.InstructionToInstrProxyInverse)
					{
						relationId = IdentContainerData.InstructionToInstrProxy;
					}
					else if (relationId == IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)
					{
						relationId = IdentContainerData.SimpleAccessDataToTagData;
					}
					return relationId;
				}
			}

			internal TRefClosureInfo(ICoreObject tref, ICoreObject closingObject, ICoreObject linkedObject, RelationId linkingRelationId)
			{
				Tref = tref;
				ClosingObject = closingObject;
				LinkedObject = linkedObject;
				LinkingRelationId = linkingRelationId;
				ClosingObjectIndex = -1;
			}
		}

		/// <summary>
		/// Used when the storage is fully loaded. The link collection service is the one held by
		/// the XML storage manager, so the strategy shares it rather than creating one.
		/// </summary>
		private sealed class HandleTRefClosure_WhenStorageIsFullyLoaded : IHandleTRefClosureStrategy
		{
			private readonly IdentXmlStorageManager m_XmlStorageManager;

			private readonly Func<RefId, IIdentPrivate> m_GetIdentFunc;

			private readonly IIdentServiceProvider m_ServiceProvider;

			private readonly IIdentXmlStorageVersion m_XmlPayloadVersion;

			internal HandleTRefClosure_WhenStorageIsFullyLoaded(IdentXmlStorageManager xmlStorageManager, Func<RefId, IIdentPrivate> getIdentFunc, IIdentServiceProvider serviceProvider, IIdentXmlStorageVersion xmlPayloadVersion)
			{
				if (xmlStorageManager == null)
				{
					throw new ArgumentNullException("xmlStorageManager");
				}
				if (getIdentFunc == null)
				{
					throw new ArgumentNullException("getIdentFunc");
				}
				m_XmlStorageManager = xmlStorageManager;
				m_GetIdentFunc = getIdentFunc;
				m_ServiceProvider = serviceProvider;
				m_XmlPayloadVersion = xmlPayloadVersion;
			}

			public IFixedIndexLinkCollectionService GetLinkCollectionService()
			{
				return m_XmlStorageManager.FixedIndexLinkCollectionService;
			}

			/// <summary>
			/// For each returned RefId, resolves the ident through the supplied lookup and takes
			/// its IdentBl through the IIdentPrivate view. It then asks the service provider for
			/// the ISynchronizeIdents XML service that matches that business logic and the payload
			/// version, and that service applies the closure to the ident using the same shared
			/// link collection service.
			/// </summary>
			public void UpdateBlOfIdents(System.Collections.Generic.IEnumerable<RefId> idents)
			{
				foreach (RefId item in idents)
				{
					IIdentInternal identInternal = m_GetIdentFunc(item);
					IdentBusinessLogics identBl = ((IIdentPrivate)identInternal).IdentBl;
					m_ServiceProvider.GetIdentXmlService<ISynchronizeIdents>(identBl, m_XmlPayloadVersion).HandleTRefClosure(identInternal, m_XmlStorageManager.FixedIndexLinkCollectionService);
				}
			}

			/// <summary>
			/// Stores the meta through the storage manager, using the storage version from the
			/// version object given at construction.
			/// </summary>
			public void FlushFilcMeta()
			{
				m_XmlStorageManager.StoreFilcMeta(m_XmlPayloadVersion.StorageVersion);
			}
		}

		/// <summary>
		/// Used when the storage is not fully loaded. It works on its own link collection service
		/// built over the container object and saves that service's meta into the container's meta
		/// payload blob.
		/// </summary>
		private sealed class HandleTRefClosure_WhenStorageIsNotFullyLoaded : IHandleTRefClosureStrategy
		{
			private readonly ICoreObject m_IdentContainer;

			/// <summary>
			/// Null until GetLinkCollectionService creates it, and null again after FlushFilcMeta,
			/// so each flush must follow a get.
			/// </summary>
			private FixedIndexLinkCollectionService m_FixedIndexLinkCollectionService;

			private readonly Version m_XmlPayloadVersion;

			internal HandleTRefClosure_WhenStorageIsNotFullyLoaded(ICoreObject identContainer, Version xmlPayloadVersion)
			{
				if (identContainer == null)
				{
					throw new ArgumentNullException("identContainer");
				}
				m_IdentContainer = identContainer;
				m_FixedIndexLinkCollectionService = null;
				m_XmlPayloadVersion = xmlPayloadVersion;
			}

			public IFixedIndexLinkCollectionService GetLinkCollectionService()
			{
				// Creates the service and loads the stored meta into it only on first use after
				// construction or after a flush; repeated calls in between return the same
				// instance.
				if (m_FixedIndexLinkCollectionService == null)
				{
					m_FixedIndexLinkCollectionService = new FixedIndexLinkCollectionService(new ManagerStorageObjectUsingObjectFrame(m_IdentContainer));
					LoadFilcMeta();
				}
				return m_FixedIndexLinkCollectionService;
			}

			/// <summary>
			/// Does nothing, so while the storage is only partly loaded this class does not update
			/// the business logic of the returned idents.
			/// </summary>
			public void UpdateBlOfIdents(System.Collections.Generic.IEnumerable<RefId> idents)
			{
			}

			public void FlushFilcMeta()
			{
				IIdentContainerData identContainerData = (IIdentContainerData)m_IdentContainer.GetAttributeSet(typeof(IIdentContainerData));
				CoreBlob filcMetaPayload = identContainerData.FilcMetaPayload;
				// Writes the service's meta information into the blob taken from the container;
				// the blob is then assigned back, and the version is stored beside it as a string.
				XmlWriter xmlWriter = filcMetaPayload.GetXmlWriter();
				m_FixedIndexLinkCollectionService.WriteMetaInformation(xmlWriter);
				xmlWriter.Flush();
				identContainerData.FilcMetaPayload = filcMetaPayload;
				identContainerData.FilcMetaPayloadVersion = m_XmlPayloadVersion.ToString();
				// Dropping the service makes the next GetLinkCollectionService rebuild it from the
				// payload that was just written.
				m_FixedIndexLinkCollectionService = null;
			}

			private void LoadFilcMeta()
			{
				IIdentContainerData identContainerData = (IIdentContainerData)m_IdentContainer.GetAttributeSet(typeof(IIdentContainerData));
				CoreBlob filcMetaPayload = identContainerData.FilcMetaPayload;
				// An empty payload means no stored meta, so the newly created service is left as
				// constructed.
				if (filcMetaPayload.Length == 0L)
				{
					return;
				}
				SecureXmlDocument secureXmlDocument = new SecureXmlDocument();
				secureXmlDocument.Load(filcMetaPayload.GetXmlReader());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(secureXmlDocument.NameTable);
				// Binds the prefix ns to the payload's schema namespace; the namespace manager is
				// passed to ReadMetaInformation together with the document.
				xmlNamespaceManager.AddNamespace("ns", "http://schemas.siemens.com/Welrator/ES/14/IdentManager/ICFilcMetaPayload.xsd");
				m_FixedIndexLinkCollectionService.ReadMetaInformation(secureXmlDocument, xmlNamespaceManager);
			}
		}

		/// <summary>
		/// PerformTRefClosure calls these three steps in the order: get the service, flush the
		/// meta, update the idents.
		/// </summary>
		private interface IHandleTRefClosureStrategy
		{
			IFixedIndexLinkCollectionService GetLinkCollectionService();

			void UpdateBlOfIdents(System.Collections.Generic.IEnumerable<RefId> idents);

			void FlushFilcMeta();
		}
	}
}

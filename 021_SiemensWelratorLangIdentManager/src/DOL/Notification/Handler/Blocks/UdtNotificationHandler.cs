/*
 * Keeps persistent data type idents, and the idents that depend on them, in step with
 * notifications that user data types were modified or deleted. Each public handler gets the active
 * event dispatcher from the base handler once and passes it down. Every ident change and merge is
 * therefore recorded in that one dispatcher, and dispatchers returned by UpdateInternalReferences
 * are appended back into it. A modified object that does not resolve to a business logic block
 * throws IdentManagerException, which ends the batch after earlier entries have already been
 * handled. OnDataTypeModified runs its steps in a fixed order: merge related idents into a main
 * block, let a name change replace or set that block, update associated DB and tag table idents,
 * then adapt the main block.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentXRef.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks
{
	internal class UdtNotificationHandler
	{
		/// <summary>
		/// Source of the ident dictionary, storage manager, factory and transactions used below;
		/// the constructor requires it to be non-null.
		/// </summary>
		internal IIdentManagerPrivate MyIdentManager { get; }

		/// <summary>
		/// Supplies the active event dispatcher and the shared block helpers: associated DB
		/// updates, unlinked ident lookup and name-change adaptation.
		/// </summary>
		private INotificationHandlerForBlocksPrivate BaseHandlerInstance { get; }

		/// <summary>
		/// Reads through MyIdentManager on every access, so it always returns the manager's current
		/// dictionary facade.
		/// </summary>
		private IIdentAdministrationFacade IdentDictionaryFacade
		{
			get
			{
				return this.MyIdentManager.IdentDictionaryFacade;
			}
		}

		public UdtNotificationHandler(IIdentManagerPrivate myIdentManager, INotificationHandlerForBlocksPrivate baseHandlerInstance)
		{
			this.MyIdentManager = (myIdentManager ?? throw new ArgumentNullException("myIdentManager"));
			this.BaseHandlerInstance = (baseHandlerInstance ?? throw new ArgumentNullException("baseHandlerInstance"));
		}

		/// <summary>
		/// Handles each modified object in turn, first updating the data type idents related to it
		/// and then its associated DB idents. An empty dictionary only fetches the dispatcher.
		/// </summary>
		public void OnUdtModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects)
		{
			IIdentEventDispatcher activeEventDispatcher = this.BaseHandlerInstance.GetActiveEventDispatcher();
			foreach (KeyValuePair<ICoreObject, IList<NotificationChangeTypes>> keyValuePair in objects)
			{
				ICoreObject key = keyValuePair.Key;
				// A null result and a result that is not an IIECPLObject both lead to the
				// exception below.
				IIECPLObject iiecplobject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(key) as IIECPLObject;
				if (iiecplobject == null)
				{
					throw new IdentManagerException("Block without IBusinessLogicObject");
				}
				// Always runs, even for unrelated change kinds; only the associated DB step that
				// follows filters the change list.
				this.HandleRelatedIdents(iiecplobject, keyValuePair.Value, activeEventDispatcher);
				this.HandleAssociatedDbIdents(iiecplobject, keyValuePair.Value, activeEventDispatcher);
			}
		}

		/// <summary>
		/// For each deleted object that has core attributes, marks as ReferenceInvalid every
		/// persistent data type ident that carries the deleted name and is bound to a type
		/// reference. Objects without ICoreAttributes are skipped.
		/// </summary>
		public void OnUdtDeleted(IList<ICoreObject> objects)
		{
			IIdentEventDispatcher activeEventDispatcher = this.BaseHandlerInstance.GetActiveEventDispatcher();
			foreach (ICoreObject coreObject in objects)
			{
				ICoreAttributes coreAttributes = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
				if (coreAttributes != null)
				{
					string deletedUdtName = coreAttributes.Name;
					List<IIdent> persistentIdents = new List<IIdent>();
					// The persistent data type idents are enumerated again for every deleted
					// object and copied into a list, so the loop walks a fixed snapshot while
					// idents are synchronized and changed inside it.
					persistentIdents.AddRange(this.MyIdentManager.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDataTypeBlock), true));
					// The foreach casts each ident to ITypeOperandPrivate, so an ident of another
					// type raises InvalidCastException.
					foreach (ITypeOperandPrivate typeOperandPrivate in persistentIdents)
					{
						// Runs for every ident in the snapshot, before its block is read, whether
						// or not the ident matches the deleted name.
						this.MyIdentManager.StorageManager.SynchronizeExternalLinkOfIdent(typeOperandPrivate, false);
						ICoreObject block = typeOperandPrivate.GetBlock();
						// The double negative means the names are equal. Idents that are already
						// ReferenceInvalid are skipped, so deleting the same name twice raises no
						// second set of events.
						if (block != null && block.IsTRef && typeOperandPrivate.IdentState != IdentStates.ReferenceInvalid && !(typeOperandPrivate.Name != deletedUdtName))
						{
							// Assigns the state as a whole, so every other state flag the ident
							// held is dropped.
							typeOperandPrivate.IdentState = IdentStates.ReferenceInvalid;
							activeEventDispatcher.AddChangedIdent(typeOperandPrivate, NotificationType.Create, IdentChangeTypes.AllChanges);
							activeEventDispatcher.AddChangedIdent(typeOperandPrivate, NotificationType.Create, typeOperandPrivate.ExtendedChangeTypes);
							// Dependents of the invalidated ident are updated through a separate
							// dispatcher, and its events are merged into the active one.
							IIdentEventDispatcher eventDispatcher = NotificationHelper.UpdateInternalReferences(typeOperandPrivate, activeEventDispatcher, this.MyIdentManager);
							activeEventDispatcher.AppendEvents(eventDispatcher);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same block resolution as OnUdtModified, but system data types are skipped and the data
		/// type steps run in their required order.
		/// </summary>
		public void OnDataTypeModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects)
		{
			IIdentEventDispatcher activeEventDispatcher = this.BaseHandlerInstance.GetActiveEventDispatcher();
			foreach (KeyValuePair<ICoreObject, IList<NotificationChangeTypes>> keyValuePair in objects)
			{
				ICoreObject key = keyValuePair.Key;
				IIECPLObject iiecplobject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(key) as IIECPLObject;
				if (iiecplobject == null)
				{
					throw new IdentManagerException("Block without IBusinessLogicObject");
				}
				if (iiecplobject.Blocktype != BlockClass.SystemDataType)
				{
					// Null when no persistent data type ident is related to the block. The next
					// step may then supply a main block.
					DataTypeBlock mainBlock = this.HandleRelatedIdentsOfDataType(iiecplobject, activeEventDispatcher);
					mainBlock = this.HandleUnRelatedIdentsOfDataType(mainBlock, iiecplobject, keyValuePair.Value, activeEventDispatcher);
					this.HandleAssociatedDbIdentsOfDataType(iiecplobject, keyValuePair.Value, activeEventDispatcher);
					this.AdaptDataTypeBlockIdent(mainBlock, keyValuePair.Value, activeEventDispatcher);
				}
			}
		}

		/// <summary>
		/// Marks the related idents as merged duplicates when more than one exists and clears that
		/// mark once only one remains, then adapts each of them. Related idents that are not
		/// TypeOperand are ignored.
		/// </summary>
		private void HandleRelatedIdents(IIECPLObject bobj, IList<NotificationChangeTypes> changes, IIdentEventDispatcher eventDispatcher)
		{
			IEnumerable<IIdent> enumeratorForPersistentIdents = this.MyIdentManager.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDataTypeBlock), true);
			IList<IIdent> relatedIdentsForObject = IdentManagerInternalHelper.GetRelatedIdentsForObject(bobj.CoreObject, enumeratorForPersistentIdents);
			// The related list is drawn from the persistent data type idents, so the count depends
			// on what GetRelatedIdentsForObject finds among them for the core object.
			bool hasMergeDuplicates = relatedIdentsForObject.Count > 1;
			foreach (IIdent ident in relatedIdentsForObject)
			{
				TypeOperand typeOperand = ident as TypeOperand;
				if (typeOperand != null)
				{
					// With two related idents that both lack RefInvalidMergedIdent, each gains
					// that flag and loses Ok and ReferenceInvalid. Both change events are raised,
					// so listeners see the new state.
					if ((typeOperand.IdentState & IdentStates.RefInvalidMergedIdent) == IdentStates.Invalid && hasMergeDuplicates)
					{
						IdentChangeTypes identChangeTypes = IdentChangeTypes.AllChanges;
						typeOperand.IdentState |= IdentStates.RefInvalidMergedIdent;
						typeOperand.IdentState &= ~IdentStates.Ok;
						typeOperand.IdentState &= ~IdentStates.ReferenceInvalid;
						eventDispatcher.AddChangedIdent(typeOperand, NotificationType.Create, identChangeTypes);
						eventDispatcher.AddChangedIdent(typeOperand, NotificationType.Create, typeOperand.ExtendedChangeTypes);
					}
					// Only reachable with exactly one related ident, because this branch needs
					// hasMergeDuplicates to be false and an empty list never enters the loop.
					if ((typeOperand.IdentState & IdentStates.RefInvalidMergedIdent) != IdentStates.Invalid && !hasMergeDuplicates)
					{
						typeOperand.IdentState &= ~IdentStates.RefInvalidMergedIdent;
						// If clearing the merge flag leaves the state equal to Invalid, the ident
						// is restored to Ok.
						if (typeOperand.IdentState == IdentStates.Invalid)
						{
							typeOperand.IdentState = IdentStates.Ok;
						}
						eventDispatcher.AddChangedIdent(typeOperand, NotificationType.Create, IdentChangeTypes.AllChanges);
						eventDispatcher.AddChangedIdent(typeOperand, NotificationType.Create, typeOperand.ExtendedChangeTypes);
					}
					// Every TypeOperand is adapted and its internal references refreshed,
					// whichever branch above ran.
					typeOperand.AdaptTriggeredByEvent(changes, eventDispatcher);
					IIdentEventDispatcher eventDispatcher2 = NotificationHelper.UpdateInternalReferences(typeOperand, eventDispatcher, this.MyIdentManager);
					eventDispatcher.AppendEvents(eventDispatcher2);
				}
			}
		}

		/// <summary>
		/// Forwards only the change kinds that affect associated DB idents. If none of them is
		/// present, the base handler is not called.
		/// </summary>
		private void HandleAssociatedDbIdents(IIECPLObject bobj, IList<NotificationChangeTypes> changes, IIdentEventDispatcher eventDispatcher)
		{
			List<NotificationChangeTypes> relevantChangeTypes = this.GetRelevantChangeTypes(changes);
			if (relevantChangeTypes.Count == 0)
			{
				return;
			}
			this.BaseHandlerInstance.UpdateAssociatedDBIdents(bobj.CoreObject, bobj.Blocktype, eventDispatcher, relevantChangeTypes);
		}

		/// <summary>
		/// Keeps InterfaceModified, StructureModified, Name, UnitAccessibilityChanged and
		/// UnitOfCodeElementChanged in that order, each at most once. For example, [Name, Name,
		/// StructureModified] gives [StructureModified, Name].
		/// </summary>
		private List<NotificationChangeTypes> GetRelevantChangeTypes(IList<NotificationChangeTypes> changes)
		{
			List<NotificationChangeTypes> relevantChangeTypes = new List<NotificationChangeTypes>();
			if (changes.Contains(NotificationChangeTypes.InterfaceModified))
			{
				relevantChangeTypes.Add(NotificationChangeTypes.InterfaceModified);
			}
			if (changes.Contains(NotificationChangeTypes.StructureModified))
			{
				relevantChangeTypes.Add(NotificationChangeTypes.StructureModified);
			}
			if (changes.Contains(NotificationChangeTypes.Name))
			{
				relevantChangeTypes.Add(NotificationChangeTypes.Name);
			}
			if (changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged))
			{
				relevantChangeTypes.Add(NotificationChangeTypes.UnitAccessibilityChanged);
			}
			if (changes.Contains(NotificationChangeTypes.UnitOfCodeElementChanged))
			{
				relevantChangeTypes.Add(NotificationChangeTypes.UnitOfCodeElementChanged);
			}
			return relevantChangeTypes;
		}

		/// <summary>
		/// Finds the tags linked to the data type through DataTypeRefInverse, then the persistent
		/// simple accesses whose TagRef is one of those tags, and adapts each match. Each empty
		/// intermediate result returns early.
		/// </summary>
		private void UpdateAssociateTagTableIdents(ICoreObject block, BlockClass blockType, IIdentEventDispatcher eventDispatcher, List<NotificationChangeTypes> changeTypes)
		{
			if (block == null)
			{
				return;
			}
			// Tags linked to the data type are searched for simple accesses that point at it; a
			// tag table passed as block returns at once.
			if (blockType == BlockClass.TAGTABLE)
			{
				return;
			}
			RelationId dataTypeRefInverse = BasicDataTypeData.DataTypeRefInverse;
			IList<ICoreObject> linkedTags = block.EnumerateLinkedObjects_ThenDispose(dataTypeRefInverse).ToList<ICoreObject>();
			if (linkedTags.Count == 0)
			{
				return;
			}
			IList<IIdent> simpleAccessIdents = this.MyIdentManager.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ISimpleAccess), true).ToList<IIdent>();
			if (simpleAccessIdents.Count == 0)
			{
				return;
			}
			// Matches are collected first and adapted in a second loop, so adapting an access does
			// not disturb the scan over the snapshot.
			IList<IIdent> matchingAccesses = new List<IIdent>();
			foreach (SimpleAccess simpleAccess in simpleAccessIdents)
			{
				ICoreObject tagRef = simpleAccess.TagRef;
				// An access with a null TagRef never matches. Contains on the list is a linear
				// search, so the scan costs accesses times tags.
				if (tagRef != null && linkedTags.Contains(tagRef))
				{
					matchingAccesses.Add(simpleAccess);
				}
			}
			foreach (SimpleAccess simpleAccess2 in matchingAccesses)
			{
				simpleAccess2.AdaptTriggeredByEvent(changeTypes, eventDispatcher);
				IIdentEventDispatcher eventDispatcher2 = NotificationHelper.UpdateInternalReferences(simpleAccess2, eventDispatcher, this.MyIdentManager);
				eventDispatcher.AppendEvents(eventDispatcher2);
			}
		}

		/// <summary>
		/// The first related ident becomes the main block and absorbs every later one. With three
		/// related idents, element 0 merges elements 1 and 2. Returns null when nothing is related.
		/// </summary>
		private DataTypeBlock HandleRelatedIdentsOfDataType(IIECPLObject bobj, IIdentEventDispatcher eventDispatcher)
		{
			IEnumerable<IIdent> enumeratorForPersistentIdents = this.MyIdentManager.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDataTypeBlock), true);
			IList<IIdent> relatedIdentsForObject = IdentManagerInternalHelper.GetRelatedIdentsForObject(bobj.CoreObject, enumeratorForPersistentIdents);
			DataTypeBlock dataTypeBlock = null;
			if (relatedIdentsForObject.Count > 0)
			{
				dataTypeBlock = (relatedIdentsForObject[0] as DataTypeBlock);
				if (relatedIdentsForObject.Count > 1)
				{
					for (int i = 1; i < relatedIdentsForObject.Count; i++)
					{
						DataTypeBlock mergedDataTypeBlock = relatedIdentsForObject[i] as DataTypeBlock;
						dataTypeBlock.MergeIdent(mergedDataTypeBlock, eventDispatcher);
					}
				}
			}
			return dataTypeBlock;
		}

		/// <summary>
		/// Acts only on Name entries in the change list. The result object carries the main block
		/// from one step to the next, so a block created or chosen by one step is seen by the ones
		/// after it. A repeated Name entry runs the steps again.
		/// </summary>
		private DataTypeBlock HandleUnRelatedIdentsOfDataType(DataTypeBlock currentMainBlock, IIECPLObject bobj, IList<NotificationChangeTypes> changes, IIdentEventDispatcher eventDispatcher)
		{
			HandleUnrelatedIdentsResult handleUnrelatedIdentsResult = new HandleUnrelatedIdentsResult(currentMainBlock);
			foreach (NotificationChangeTypes notificationChangeTypes in changes)
			{
				if (notificationChangeTypes == NotificationChangeTypes.Name)
				{
					// Looks up the ident that carries the block's new name at unit-global scope,
					// wherever it is located.
					DataTypeBlock dataTypeBlock = this.MyIdentManager.Get(this.MyIdentManager.FindIdentByName(bobj.Name, OperandScope.UnitGlobal, IdentSearchMode.LocationIrrelevant)) as DataTypeBlock;
					if (dataTypeBlock != null)
					{
						this.AdaptDataTypeBlockToBlockNameChange(bobj, dataTypeBlock, eventDispatcher, handleUnrelatedIdentsResult);
					}
					List<IIdent> unlinkedIdents = this.BaseHandlerInstance.FindUnlinkedIdents(bobj);
					if (unlinkedIdents.Count > 0)
					{
						this.BaseHandlerInstance.AdaptIdentsToBlockNameChange(bobj, eventDispatcher, unlinkedIdents, handleUnrelatedIdentsResult);
					}
					List<ISimaticStorage> unlinkedStorages = this.BaseHandlerInstance.FindUnlinkedSimaticStoragesForBlock(bobj);
					if (unlinkedStorages.Count > 0)
					{
						this.HandleUnrelatedWelratorStorageIdents(unlinkedStorages, eventDispatcher, handleUnrelatedIdentsResult);
					}
				}
			}
			return handleUnrelatedIdentsResult.MainBlock as DataTypeBlock;
		}

		/// <summary>
		/// With no main block yet, the found ident is removed from the dictionary and replaced by a
		/// new DataTypeBlock. The new block is created at the old ident's first location inside a
		/// transaction, and the old ident is merged into it afterwards. With a main block, the
		/// found ident is merged into it unless they are the same ident.
		/// </summary>
		private void AdaptDataTypeBlockToBlockNameChange(IIECPLObject bobj, IDataTypeBlock dtbIdent, IIdentEventDispatcher eventDispatcher, HandleUnrelatedIdentsResult result)
		{
			if (result.MainBlock == null)
			{
				this.MyIdentManager.IdentDictionaryFacade.Remove(dtbIdent);
				using (this.MyIdentManager.Transaction())
				{
					// First throws if the ident has no locations.
					CrossRefLocation loc = dtbIdent.Locations.First<CrossRefLocation>();
					IBaseIdentFactoryPrivate myIdentFactory = this.MyIdentManager.MyIdentFactory;
					result.MainBlock = (myIdentFactory.BlockSubsystem.CreateDataTypeBlock(new CrossRefLocation?(loc), bobj.Name, bobj.CoreObject) as DataTypeBlock);
					myIdentFactory.ExternalXRefLocationManager.AddLocation(result.MainBlock, loc);
				}
				this.MyIdentManager.MergeIdents(result.MainBlock, dtbIdent, true);
				eventDispatcher.AddMergedIdents(dtbIdent, result.MainBlock, NotificationType.Create);
				return;
			}
			if (!result.MainBlock.Equals(dtbIdent))
			{
				result.MainBlock.MergeIdent(dtbIdent, eventDispatcher);
			}
		}

		/// <summary>
		/// Rebuilds each unlinked storage ident as a normal ident with the same access path, scope,
		/// access modifier and first location, then merges the storage into the new ident. The
		/// first DataTypeBlock produced becomes the main block if none is set yet.
		/// </summary>
		private void HandleUnrelatedWelratorStorageIdents(IList<ISimaticStorage> welratorStorageIdents, IIdentEventDispatcher eventDispatcher, HandleUnrelatedIdentsResult result)
		{
			foreach (SimaticStorage welratorStorage in welratorStorageIdents)
			{
				// The storage leaves the dictionary before creation, and it is added back below
				// when creation yields no Ident, so it is not lost.
				this.IdentDictionaryFacade.Remove(welratorStorage);
				using (this.MyIdentManager.Transaction())
				{
					PathElement[] pathElements = IdentManagerStaticHelper.AccessObjects2PathElements(welratorStorage.AccessObjects);
					CrossRefLocation crossRefLocation = welratorStorage.Locations.First<CrossRefLocation>();
					Ident ident = this.MyIdentManager.MyIdentFactory.Impl.CreateIdent(new CrossRefLocation?(crossRefLocation), pathElements, welratorStorage.Scope, welratorStorage.AccessModifier, false) as Ident;
					if (ident == null)
					{
						this.IdentDictionaryFacade.Add(welratorStorage);
					}
					else
					{
						this.MyIdentManager.ExternalXRefLocationManager.AddLocation(ident, crossRefLocation);
						// The new ident absorbs the storage with an empty list of further merge
						// partners.
						ident.MergeIdent(welratorStorage, new List<IIdent>(), true, true);
						eventDispatcher.AddMergedIdents(welratorStorage, ident, NotificationType.Create);
						DataTypeBlock dataTypeBlock = ident as DataTypeBlock;
						if (dataTypeBlock != null && result.MainBlock == null)
						{
							result.MainBlock = dataTypeBlock;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only UnitAccessibilityChanged and UnitOfCodeElementChanged are forwarded here, to both
		/// DB and tag table idents. For example, [Name, UnitAccessibilityChanged] forwards
		/// [UnitAccessibilityChanged], and [Name] alone forwards nothing.
		/// </summary>
		private void HandleAssociatedDbIdentsOfDataType(IIECPLObject bobj, IList<NotificationChangeTypes> changes, IIdentEventDispatcher eventDispatcher)
		{
			if (changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged) || changes.Contains(NotificationChangeTypes.UnitOfCodeElementChanged))
			{
				List<NotificationChangeTypes> relevantChangeTypes = new List<NotificationChangeTypes>();
				if (changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged))
				{
					relevantChangeTypes.Add(NotificationChangeTypes.UnitAccessibilityChanged);
				}
				if (changes.Contains(NotificationChangeTypes.UnitOfCodeElementChanged))
				{
					relevantChangeTypes.Add(NotificationChangeTypes.UnitOfCodeElementChanged);
				}
				this.BaseHandlerInstance.UpdateAssociatedDBIdents(bobj.CoreObject, bobj.Blocktype, eventDispatcher, relevantChangeTypes);
				this.UpdateAssociateTagTableIdents(bobj.CoreObject, bobj.Blocktype, eventDispatcher, relevantChangeTypes);
			}
		}

		/// <summary>
		/// Clears the main block's temporary state and modified marker, then adapts it to the
		/// changes and refreshes its internal references. A null main block means there is nothing
		/// to adapt.
		/// </summary>
		private void AdaptDataTypeBlockIdent(DataTypeBlock mainBlock, IList<NotificationChangeTypes> changes, IIdentEventDispatcher eventDispatcher)
		{
			if (mainBlock == null)
			{
				return;
			}
			mainBlock.TempIdentState = IdentStates.Invalid;
			mainBlock.IdentModifiedState = IdentModified.None;
			mainBlock.AdaptTriggeredByEvent(changes, eventDispatcher);
			IIdentEventDispatcher eventDispatcher2 = NotificationHelper.UpdateInternalReferences(mainBlock, eventDispatcher, this.MyIdentManager);
			eventDispatcher.AppendEvents(eventDispatcher2);
		}
	}
}

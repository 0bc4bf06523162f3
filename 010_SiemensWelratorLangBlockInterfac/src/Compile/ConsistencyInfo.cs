/*
 * Keeps track of whether a block's interface still matches the blocks it depends on, and tells
 * registered clients through m_ConsistencyEventHandlers when that result flips. For an IDB the
 * state follows its source (master) block: equal interface timestamps, the master's own IsUpToDate
 * and unit accessibility of the master. For other blocks CheckInterfaceDependencies walks the
 * external type instances and type references, compares timestamps, offsets, names and library
 * versions, and reports each type's result to its manager via OnExternalConsistencyChanged.
 * Master, unit, dependency and library-version notifications all end in CheckState, mostly inside
 * a required transaction, and each undo callback wraps the same handler in InsideUndo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.Datex;
using Siemens.Automation.DomainServices.BLBase.State;
using Siemens.Automation.DomainServices.BLModel.BusinessLogic;
using Siemens.Automation.DomainServices.DLBase.State;
using Siemens.Automation.IP;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.DLBase;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.PreEvent;
using Siemens.Welrator.Lang.Block.Services.EPCL;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core.Impl.StorageModel;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Block.Lang;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.ResourceHandling;
using Siemens.Welrator.Lang.ResourceHandling.Projects.TIA;
using Siemens.Welrator.Lang.BlockLogic.CodeGeneration.CompilerMessages;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ObjectModel;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.ValueParts;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Notification;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.BlockHandling;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
   /// <summary>
   /// The debugger view shows the cached m_IsUpToDate value from the last CheckState run, not the
   /// abstract IsUpToDate of the derived class.
   /// </summary>
   [DebuggerDisplay("{Declaration.Name} consistent={m_IsUpToDate}")]
   internal abstract class ConsistencyInfo : IConsistencyInfoInternal
   {
      private const string s_UpdateInterfaceCommandID = "IECPL.ITFEditor.UpdateInterface";

      /// <summary>
      /// Supplied by derived classes; the base class itself only reads and writes the cached
      /// m_IsUpToDate.
      /// </summary>
      public abstract bool IsUpToDate
      {
         get;
      }

      /// <summary>
      /// Source of the block, declaration, root part and type managers; the constructor rejects
      /// null, so every member may use it without a check.
      /// </summary>
      protected readonly IStorageManager m_StorageManager;
      /// <summary>
      /// The block whose consistency is tracked, fixed at construction from the storage manager.
      /// </summary>
      protected readonly Automation.ObjectFrame.ICoreObject m_CoreObject;
      /// <summary>
      /// Source block when the tracked block is an IDB, otherwise null; CheckState picks the
      /// master-based path exactly when this is non-null, and RegisterMaster may replace it.
      /// </summary>
      protected Automation.ObjectFrame.ICoreObject m_MasterBlock;
      /// <summary>
      /// Consistency info of the master; OnMasterConsistencyChanged is attached to its
      /// ConsistencyStateChanged while this is set, and CheckState copies its IsUpToDate.
      /// </summary>
      protected Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo m_MasterConsistency;
      /// <summary>
      /// Write subscription on the master; RegisterMaster treats a non-null value as "already
      /// registered".
      /// </summary>
      private NotificationInfo m_MasterEventRegisterWrite;
      private NotificationInfo m_MasterEventRegisterUndo;
      /// <summary>
      /// Result of the last CheckState; the previous value is kept there to decide whether an event
      /// must be raised.
      /// </summary>
      protected bool m_IsUpToDate;
      /// <summary>
      /// While true, CheckState returns at once and leaves the cached state as it is.
      /// </summary>
      protected bool m_UpdatingInterface;
      /// <summary>
      /// Set only around CheckReferences so that a nested CheckInterfaceDependencies, reached
      /// through the reference update, checks externals only.
      /// </summary>
      private bool m_UpdatingReferences;
      /// <summary>
      /// Set by CheckExternals when a system library type has a different or unsupported version;
      /// OnLibraryVersionChanged reads it to pick a make level.
      /// </summary>
      private bool m_IsAnyLibraryElementInconsistent;
      /// <summary>
      /// Sub-checks keyed by the dependency block; rebuilt by ManageSubChecks only while clients
      /// are registered, so both dictionaries stay null until then.
      /// </summary>
      protected PEDictionary<Automation.ObjectFrame.ICoreObject, SubCheck> m_SubChecksExternals;
      protected PEDictionary<Automation.ObjectFrame.ICoreObject, SubCheck> m_SubChecksReferences;
      private UnitAccessChecker m_UnitAccessChecker;

      /// <summary>
      /// Created on first use for the current declaration and then reused.
      /// </summary>
      protected UnitAccessChecker UnitAccessChecker
      {
         get { return m_UnitAccessChecker ?? (m_UnitAccessChecker = new UnitAccessChecker(Declaration)); }
      }

      /// <summary>
      /// Handlers raised by CheckState; a non-null value is what IsAnyClientRegistered and
      /// RefreshClients test, and what makes CheckInterfaceDependencies keep sub-checks.
      /// </summary>
      protected EventHandler<ConsistencyEventArgs> m_ConsistencyEventHandlers;
      private IUICommandHandler m_CommandHandler;
      /// <summary>
      /// Subscriptions from RegisterToUnitAccessibilityChangesForMaster and
      /// RegisterToUnitReferenceChanges; disposing them ends the notifications.
      /// </summary>
      private IDisposable m_UnitAccessibilityChangeNotificationForMaster;
      private IDisposable m_UnitAccessibilityChangeUndoNotificationForMaster;
      private IDisposable m_UnitReferenceChangeNotifications;
      private IDisposable m_UnitReferenceChangeUndoNotifications;

      public abstract event EventHandler<ConsistencyEventArgs> ConsistencyStateChanged;

      /// <summary>
      /// Only resolves the master block here; nothing is subscribed until RegisterMaster runs, so a
      /// fresh instance receives no master notifications.
      /// </summary>
      protected ConsistencyInfo(IStorageManager storageManager)
      {
         m_StorageManager = storageManager ?? throw new ArgumentNullException(nameof(storageManager));
         m_CoreObject = m_StorageManager.Block;
         m_MasterBlock = m_CoreObject.GetSourceBlockOfIDB(false);
      }

      /// <summary>
      /// Looks up the declaration of the given object and reuses its storage manager, so both
      /// constructors end in the same state.
      /// </summary>
      protected ConsistencyInfo(Automation.ObjectFrame.ICoreObject coreObject) : this(Utilities.GetDeclaration(coreObject).StorageManager)
      {
      }

      protected IDeclaration Declaration
      {
         get { return m_StorageManager.Declaration; }
      }

      private IIecplObjectNotificationService m_IecplNotificationService;

      /// <summary>
      /// Fetched lazily from the declaration's working context and handed to each SubCheck created
      /// in ManageSubChecks.
      /// </summary>
      protected IIecplObjectNotificationService IecplNotificationService
      {
         get { return m_IecplNotificationService ?? (m_IecplNotificationService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IIecplObjectNotificationService>(Declaration.WorkingContext)); }
      }

      /// <summary>
      /// Watches local access list and local name changes on the master's unit code element, with
      /// post and undo notifications going to the matching handlers; when the master has no unit
      /// code element nothing is subscribed.
      /// </summary>
      private void RegisterToUnitAccessibilityChangesForMaster()
      {
         ISplSwUnitCodeElement unitCodeElement = (ISplSwUnitCodeElement)m_MasterBlock.GetIECPLObject()?.UnitCodeElement;
         if (unitCodeElement == null)
         {
            return;
         }
         m_UnitAccessibilityChangeNotificationForMaster = unitCodeElement.NotificationProvider.Subscribe(
            NotificationType.PostEventNotification,
            SplSwUnitChangeType.LocalAccessList | SplSwUnitChangeType.LocalName,
            OnUnitAccessibilityChanged);
         m_UnitAccessibilityChangeUndoNotificationForMaster = unitCodeElement.NotificationProvider.Subscribe(
            NotificationType.UndoEventNotification,
            SplSwUnitChangeType.LocalAccessList | SplSwUnitChangeType.LocalName,
            OnUnitAccessibilityChangedUndo);
      }

      /// <summary>
      /// Watches type reference changes of the unit that owns this declaration's accessible
      /// element, and routes them to the same handlers as the master unit changes; no accessible
      /// element means no subscription.
      /// </summary>
      protected void RegisterToUnitReferenceChanges()
      {
         ISplSwUnitAccessibleElement accessibleElmt = UnitAccessChecker.UnitAccessibleElement;
         if (accessibleElmt == null)
         {
            return;
         }
         m_UnitReferenceChangeNotifications = accessibleElmt.Unit.NotificationProvider.Subscribe(
            NotificationType.PostEventNotification,
            SplSwUnitChangeType.TypeReferencesChanged,
            OnUnitAccessibilityChanged);
         m_UnitReferenceChangeUndoNotifications = accessibleElmt.Unit.NotificationProvider.Subscribe(
            NotificationType.UndoEventNotification,
            SplSwUnitChangeType.TypeReferencesChanged,
            OnUnitAccessibilityChangedUndo);
      }

      /// <summary>
      /// Disposes both master unit subscriptions if they exist.
      /// </summary>
      private void UnregisterToUnitAccessibilityChangesForMaster()
      {
         if (m_UnitAccessibilityChangeNotificationForMaster != null)
         {
            m_UnitAccessibilityChangeNotificationForMaster.Dispose();
         }
         if (m_UnitAccessibilityChangeUndoNotificationForMaster != null)
         {
            m_UnitAccessibilityChangeUndoNotificationForMaster.Dispose();
         }
      }

      /// <summary>
      /// Fields are cleared after disposing so RegisterToUnitReferenceChanges can subscribe again
      /// without leaving an old handle behind.
      /// </summary>
      protected void UnregisterToUnitReferenceChanges()
      {
         if (m_UnitReferenceChangeNotifications != null)
         {
            m_UnitReferenceChangeNotifications.Dispose();
            m_UnitReferenceChangeNotifications = null;
         }
         if (m_UnitReferenceChangeUndoNotifications != null)
         {
            m_UnitReferenceChangeUndoNotifications.Dispose();
            m_UnitReferenceChangeUndoNotifications = null;
         }
      }

      /// <summary>
      /// Same handling as a normal change, but marked as running inside undo so the called checks
      /// can skip writes.
      /// </summary>
      public void OnUnitAccessibilityChangedUndo(SplSwUnitEventArgs obj)
      {
         using (BlockInterfaceContext.InsideUndo())
         {
            OnUnitAccessibilityChanged(obj);
         }
      }

      /// <summary>
      /// A type reference change may move the element to another unit, so the reference
      /// subscription is renewed before the state and named values are checked again.
      /// </summary>
      public void OnUnitAccessibilityChanged(SplSwUnitEventArgs obj)
      {
         if (obj.ChangeType == SplSwUnitChangeType.TypeReferencesChanged)
         {
            UnregisterToUnitReferenceChanges();
            RegisterToUnitReferenceChanges();
         }
         CheckStateInsideTransaction();
         CheckNamedValueTypesInsideTransaction();
      }

      /// <summary>
      /// Reacts only to notified changes on this declaration's controller target. After
      /// re-checking, if the block is still out of date and a library element was found
      /// inconsistent, the make level becomes ReCompile when a changed type GUID is used in the
      /// interface, otherwise BuildCode. Example: the list holds the GUID of a library type used in
      /// Static → ReCompile; the list names only unrelated types → BuildCode.
      /// </summary>
      protected void OnLibraryVersionChanged(object sender, LVSStorageChangedEventArgs e)
      {
         if (e.DoNotification && ReferenceEquals(e.ControllerTarget, Declaration.Target))
         {
            CheckStateInsideTransaction();
            if (!m_IsUpToDate && m_IsAnyLibraryElementInconsistent)
            {
               bool triggerRecompilation = IsAnyTypeGuidUsedInInterface(e.GuidList);
               // The make level will be overwritten, if the interface changed and increased its MakeLevel. Thus, this cannot result in an useless build after interface changes
               MakeUtilities.SetMakeLevel(Declaration.CoreObject,
                  triggerRecompilation ? MakeLevel.ReCompile : MakeLevel.BuildCode, true);
            }
         }
      }

      /// <summary>
      /// Returns true for the first library-bound external type whose part type id is in the list
      /// and whose first usage lies outside a no-copy section; a null or empty list gives false at
      /// once.
      /// </summary>
      private bool IsAnyTypeGuidUsedInInterface(List<Guid> typeGuidList)
      {
         if (typeGuidList == null || typeGuidList.Count == 0)
         {
            return false;
         }
      
         IExternalTypeInstanceManager exRes = m_StorageManager.Root.ExternalTypeInstanceManager;
         foreach (IExternalType ext in exRes.ExternalTypes)
         {
            // ExternalType without library reference is assumed to not be in library
            if (ext.LibRef == null)
            {
               continue;
            }
            var partData = ext.SubPart.PartCoreObject.GetAttributeSet<IInterfaceLibraryData>();
            Guid libGuid = partData.PartTypeId;
            // Only the section of Usages[0] is inspected to decide whether the usage counts.
            if (typeGuidList.Contains(libGuid) && !Utilities.InsideNoCopySection(ext.Usages[0].Section))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Re-resolves the master each time. Registering again for the same master does nothing; a
      /// different master first drops all old subscriptions; a block without a master returns
      /// before anything is subscribed.
      /// </summary>
      protected void RegisterMaster()
      {
         Automation.ObjectFrame.ICoreObject newMaster = m_CoreObject.GetSourceBlockOfIDB(false);
         if (m_MasterEventRegisterWrite != null)
         {
            if (m_MasterBlock == newMaster)
            {
               return; // already registered for the same master
            }
            UnregisterMaster();
         }
         if (newMaster == null)
         {
            return; // Not an IDB
         }
         m_MasterBlock = newMaster;
         // Attribute, child collection and deletion changes of the master all reach
         // OnMasterChanged.
         var modelChangeTypes = ModelChangeTypes.Attribute | ModelChangeTypes.ChildCollection | ModelChangeTypes.Deleted;
         m_MasterEventRegisterWrite = m_MasterBlock.SubscribeWriteEvent(modelChangeTypes, OnMasterChanged);
         m_MasterEventRegisterUndo = m_MasterBlock.SubscribeUndoEvent(modelChangeTypes, OnMasterChangedUndo);
         RegisterToUnitAccessibilityChangesForMaster();
         // The master's consistency info may be absent, in which case only the object and unit
         // notifications stay active.
         var masterStorage = InterfaceModelHelper.GetBlockInterfaceInternal(m_MasterBlock);
         m_MasterConsistency = masterStorage.GetService<Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo>();
         if (m_MasterConsistency != null)
         {
            m_MasterConsistency.ConsistencyStateChanged += OnMasterConsistencyChanged;
         }
      }

      /// <summary>
      /// Detaches the master consistency handler first, then the unit subscriptions, then the write
      /// and undo subscriptions, clearing the fields it owns so RegisterMaster can start over.
      /// </summary>
      protected void UnregisterMaster()
      {
         if (m_MasterConsistency != null)
         {
            m_MasterConsistency.ConsistencyStateChanged -= OnMasterConsistencyChanged;
            m_MasterConsistency = null;
         }
         UnregisterToUnitAccessibilityChangesForMaster();
         if (m_MasterEventRegisterWrite != null)
         {
            m_MasterEventRegisterWrite.Dispose();
            m_MasterEventRegisterWrite = null;
         }
         if (m_MasterEventRegisterUndo != null)
         {
            m_MasterEventRegisterUndo.Dispose();
            m_MasterEventRegisterUndo = null;
         }
      }

      private void OnMasterChangedUndo(Automation.ObjectFrame.ObjectId objectId, IObjectChanges changeInfo)
      {
         using (BlockInterfaceContext.InsideUndo())
         {
            OnMasterChanged(objectId, changeInfo);
         }
      }

      /// <summary>
      /// Deletion or creation of the master re-binds the master consistency info and re-checks
      /// state. Other changes re-check only on the InterfaceModified or CodeModified attribute, at
      /// most once per notification, because reacting to every attribute would recurse.
      /// </summary>
      protected void OnMasterChanged(Automation.ObjectFrame.ObjectId objectId, IObjectChanges changeInfo)
      {
         if (changeInfo.IsDeleted || changeInfo.IsCreated)
         {
            // After a deletion the registration is rebuilt, since undo may have brought back a
            // master under the same IDB.
            if (changeInfo.IsDeleted)
            {
               UnregisterMaster();
               RegisterMaster(); // Master maybe recreated in undo
            }
            // On creation, or on deletion while the master reports IsTRef, the handler moves from
            // the old master consistency info to the one of the master's current declaration;
            // without a usable declaration the handler is simply removed.
            if (!changeInfo.IsDeleted || m_MasterBlock.IsTRef) // IDB recreated during undo
            {
               IDeclaration declaration = Utilities.GetDeclaration(m_MasterBlock);
               if (declaration?.CoreObject != null)
               {
                  if (m_MasterConsistency != null)
                  {
                     m_MasterConsistency.ConsistencyStateChanged -= OnMasterConsistencyChanged;
                  }
                  m_MasterConsistency = declaration.GetService<Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo>();
                  if (m_MasterConsistency != null)
                  {
                     m_MasterConsistency.ConsistencyStateChanged += OnMasterConsistencyChanged;
                  }
               }
               else if (m_MasterConsistency != null)
               {
                  m_MasterConsistency.ConsistencyStateChanged -= OnMasterConsistencyChanged;
                  m_MasterConsistency = null;
               }
            }
            CheckStateInsideTransaction();
         }
         else
         {
            foreach (var attributeChange in changeInfo.GetChangedAttributes())
            {
               // DONT WORK ON ALL CHANGES - THIS COULD LEAD TO RECURSIONS !!!
               if (attributeChange.AttributeName == "InterfaceModified" ||
                   attributeChange.AttributeName == "CodeModified")
               {
                  CheckStateInsideTransaction();
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Always re-checks with an event, so a change of the master's state reaches this block's
      /// clients.
      /// </summary>
      private void OnMasterConsistencyChanged(object sender, ConsistencyEventArgs e)
      {
         CheckState(true);
      }

      public ISplSwUnitCodeElement UnitCodeElement
      {
         get { return (ISplSwUnitCodeElement)Declaration.BlockLogicObject?.UnitCodeElement; }
      }

      /// <summary>
      /// True as soon as any handler is attached to m_ConsistencyEventHandlers.
      /// </summary>
      public bool IsAnyClientRegistered
      {
         get { return m_ConsistencyEventHandlers != null; }
      }

      /// <summary>
      /// Ignored once the declaration's object is deleted. The first changed object with a revision
      /// or structure flag triggers one state check and ends the loop. The first one with a name
      /// flag instead lets the type managers follow the rename when not in undo and a view context
      /// exists, or else re-checks state.
      /// </summary>
      public void OnDependencyChanged(NotificationType notificationType,
         IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
      {
         if (Declaration.CoreObject.IsDeleted)
         {
            return;
         }
         foreach (var iecplObjectChange in iecplObjectChanges.GetChangedIecplObjects())
         {
            var changeTypes = iecplObjectChange.ChangeTypes;
            if (changeTypes.HasFlag(IecplObjectChangeTypes.BlocklogicObjectRevisionChanged) ||
                changeTypes.HasFlag(IecplObjectChangeTypes.BlocklogicObjectStructureModified))
            {
               CheckStateInsideTransaction();
               break;
            }
            if (changeTypes.HasFlag(IecplObjectChangeTypes.NameChanged) ||
                changeTypes.HasFlag(IecplObjectChangeTypes.CaseSensitiveNameChanged))
            {
               if (!BlockInterfaceContext.IsUndoActive && m_StorageManager.ViewContext != null)
               {
                  ICoreObject changedObject = iecplObjectChange.ChangedObject.CoreObject;
                  // m_SubChecksExternals and m_SubChecksReferences are read here, so this path
                  // relies on CheckInterfaceDependencies having built them.
                  if (m_SubChecksExternals.TryGetValue(changedObject, out var external))
                  {
                     // The manager may return a different root object for the renamed block; only
                     // then is the sub-check moved to it.
                     ICoreObject newExternalRoot = m_StorageManager.ExternalTypeInstanceManager.OnNameChanged(external.ExternalRoot);
                     if (newExternalRoot != null && newExternalRoot != external.ExternalRoot)
                     {
                        // Replace the external type instance which probably was recreated because FK did not have this block before it was renamed
                        external.UpdateExternalRoot(newExternalRoot);
                     }
                  }
                  if (m_SubChecksReferences.TryGetValue(changedObject, out var reference))
                  {
                     m_StorageManager.ExternalTypeReferenceManager.OnNameChanged(reference.ExternalRoot);
                  }
               }
               else
               {
                  CheckStateInsideTransaction();
               }
               break;
            }
         }
      }

      /// <summary>
      /// Runs CheckState with an event inside a required block interface transaction.
      /// </summary>
      protected void CheckStateInsideTransaction()
      {
         using (BlockInterfaceContext.RequireTransaction())
         {
            CheckState();
         }
      }

      /// <summary>
      /// Runs CheckNamedValueTypes inside a required block interface transaction.
      /// </summary>
      protected void CheckNamedValueTypesInsideTransaction()
      {
         using (BlockInterfaceContext.RequireTransaction())
         {
            CheckNamedValueTypes();
         }
      }

      /// <summary>
      /// Same handling as a normal dependency change, marked as running inside undo.
      /// </summary>
      public void OnDependencyChangedUndo(NotificationType notificationType, IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
      {
         using (BlockInterfaceContext.InsideUndo())
         {
            OnDependencyChanged(notificationType, iecplObjectChangeTypes, iecplObjectChanges);
         }
      }

      /// <summary>
      /// Re-checks this block first, then, outside undo and with live storage, passes the dependent
      /// block's new state to the manager that holds its type: the instance manager first, the
      /// reference manager when that has none.
      /// </summary>
      public void OnDependentConsistencyChanged(object sender, ConsistencyEventArgs e)
      {
         CheckState();
         if (BlockInterfaceContext.IsUndoActive)
         {
            return;
         }
         IDeclaration declaration = Declaration;
         // A declaration without active storage or with a deleted object has no type parts to
         // update.
         if (!declaration.IsStorageActive || !IsValidObject(declaration.CoreObject))
         {
            return;
         }
         IXmlPartRoot xmlPartRoot = m_StorageManager.Root;
         if (xmlPartRoot == null)
         {
            return;
         }
         using (BlockInterfaceContext.RequireTransaction())
         {
            IExternalTypeManager epm = xmlPartRoot.ExternalTypeInstanceManager;
            IExternalType type = epm.GetExternalTypeRef(e.Block, null);
            if (type == null)
            {
               epm = xmlPartRoot.ExternalTypeReferenceManager;
               type = epm.GetExternalTypeRef(e.Block, null);
            }
            // A "consistent" report is dropped when the stored interface timestamp differs from
            // the block's, or when the block has valid offsets but the stored part does not, so
            // stale offsets are not kept as valid.
            if (e.Consistency)
            {
               /* Retain the offsets of the referenced external type part */
               var externalTypeBackup = type?.SubPart;
               if (externalTypeBackup != null && e.Block != null)
               {
                  var referenced = e.Block.GetAttributeSet<ITimestampData>();
                  /* Do not retain the data of the referenced block in case we refer to an oder version of the block. */
                  if (!InternalUtilities.CompareTimeStampsWithOnlinePrecision(externalTypeBackup.VersionData.InterfaceModified,
                           referenced.InterfaceModified, Declaration.IsPlusPLC) ||
                       Utilities.OffsetsValid(e.Block) && !AreOffsetValid(externalTypeBackup.PartData))
                  {
                     return;
                  }
               }
            }
            // Reached with type possibly null when neither manager knows the block.
            epm.OnExternalConsistencyChanged(type, e.Consistency, null);
         }
      }

      /// <summary>
      /// Three cases: a deleted object is out of date; a block without master is checked through
      /// its dependencies; an IDB is up to date only if its interface timestamp equals the
      /// master's, the master's info reports up to date and the master's unit is accessible for
      /// Static. Example: timestamps equal, master up to date, unit not accessible → false, and
      /// clients are told if the last result was true.
      /// </summary>
      public void CheckState(bool sendEvent = true)
      {
         if (m_UpdatingInterface)
         {
            return;
         }
         bool wasUpToDate = m_IsUpToDate;
         if (!IsValidObject(m_CoreObject))
         {
            m_IsUpToDate = false;
         }
         else if (m_MasterBlock == null)
         {
            m_IsUpToDate = CheckInterfaceDependencies();
         }
         else // is a master info (IDB)
         {
            // The master consistency link is set up lazily here for library blocks and IDBs that
            // have none yet.
            if (m_MasterConsistency == null && m_StorageManager.Declaration.IsLibraryBlockOrIDB)
            {
               RegisterMaster();
            }
            m_IsUpToDate = ConsistencyInfoHelper.HasSameInterfaceModified(m_StorageManager, m_MasterBlock);
            if (m_IsUpToDate && m_MasterConsistency != null)
            {
               m_IsUpToDate = m_MasterConsistency.IsUpToDate;
            }
            if (m_IsUpToDate)
            {
               m_IsUpToDate = UnitAccessChecker.IsUnitAccessible(m_MasterBlock, Section.Static);
            }
         }
         // Clients hear only real transitions; repeated checks with the same outcome stay silent.
         if (sendEvent && wasUpToDate != m_IsUpToDate)
         {
            // fire an event, something has changed
            m_ConsistencyEventHandlers?.Invoke(this, new ConsistencyEventArgs(m_CoreObject, m_IsUpToDate));
         }
      }

      /// <summary>
      /// Skipped during undo, for instance DBs and without a unit. Otherwise named value types,
      /// value parts and structural constants are revalidated together in one declaration storage
      /// transaction.
      /// </summary>
      public void CheckNamedValueTypes()
      {
         if (BlockInterfaceContext.IsUndoActive || Declaration.IsInstanceDB || UnitCodeElement?.Unit == null)
         {
            return;
         }
         using (((IDeclarationStorage)Declaration).Transaction())
         {
            m_StorageManager.NamedValueTypeManager.OnContextObjectAccessibilityChanged();
            m_StorageManager.ValuePartManager.ValidateNamedValuesOnUnitAccessibilityChanged();
            m_StorageManager.StructuralConstantManager.ValidateStructuralConstantOnContextObjectAccessibilitychanged();
         }
      }

      /// <summary>
      /// Without registered handlers no one would receive the result, so nothing is checked.
      /// </summary>
      public void RefreshClients()
      {
         if (m_ConsistencyEventHandlers != null)
         {
            CheckState();
         }
      }

      /// <summary>
      /// Library blocks, IDBs and blocks without a root part count as up to date. Otherwise members
      /// are validated, sub-checks refreshed when clients exist, and externals checked before
      /// references; the result is true only if both pass.
      /// </summary>
      private bool CheckInterfaceDependencies()
      {
         if (Declaration.IsLibraryBlockOrIDB)
         {
            return true;
         }
         IXmlPartRoot xmlPartRoot = m_StorageManager.Root;
         if (xmlPartRoot == null)
         {
            return true;
         }
         IExternalTypeInstanceManager external = xmlPartRoot.ExternalTypeInstanceManager;
         IExternalTypeReferenceManager reference = xmlPartRoot.ExternalTypeReferenceManager;
         List<RefBlockInfo> externalTypes = GetExternalTypes(m_CoreObject, external);
         List<RefBlockInfo> referenceTypes = GetReferencedBlocks(m_CoreObject, reference);

         // maybe members are not consistent even if this consistency is up to date
         ValidateInterfaceMembers();

         if (m_ConsistencyEventHandlers != null)
         {
            // we need subchecks for all dependencies to automatically report the right consistency state
            m_SubChecksExternals = ManageSubChecks(externalTypes, m_SubChecksExternals);
            m_SubChecksReferences = ManageSubChecks(referenceTypes, m_SubChecksReferences);
         }
         // Cleared before CheckExternals so the flag describes only this run.
         m_IsAnyLibraryElementInconsistent = false;
         bool insideTypeLibraryElement = InterfaceModelHelper.GetLibraryRootPart(m_CoreObject) != null;
         bool block_knowHowProtected = Declaration.IsKnowHowProtected;
         bool isUpToDate = CheckExternals(externalTypes, external, block_knowHowProtected, insideTypeLibraryElement);
         /* Prevent infinite recursion after offset update by CheckReferences. */
         if (m_UpdatingReferences)
         {
            return isUpToDate;
         }
         m_UpdatingReferences = true;
         // References are still checked when externals already failed, so every type gets its
         // state reported.
         isUpToDate &= CheckReferences(referenceTypes, reference, block_knowHowProtected, insideTypeLibraryElement);
         m_UpdatingReferences = false;
         return isUpToDate;
      }

      /// <summary>
      /// For each member whose type display name is Timer or Counter: in a non-default unit, or in
      /// any section other than Input, an error is set on the type; otherwise the member is
      /// revalidated, which lets an earlier error go away. Example: Timer in Static of the default
      /// unit → error; Timer in Input of the default unit → revalidated.
      /// </summary>
      private void ValidateInterfaceMembers()
      {
         ISplSwUnit unitOfMember = UnitCodeElement?.Unit;
         if (unitOfMember == null)
         {
            return;
         }
         // restore message and make declaration inconsistent if Timer or Counter has an invalid Section or its unit is not accessible.
         IMemberStructuralView viewOfInOutInStaticAndTemp = Declaration.CreateStructuralView(ViewElements.Default);
         // Any unit other than the default unit is treated as a library element.
         bool isLibraryElement = !unitOfMember.IsDefaultUnit;
         foreach (IMember member in viewOfInOutInStaticAndTemp)
         {
            if (member.TypeData.DisplayName == "Timer" || member.TypeData.DisplayName == "Counter")
            {
               bool stopCounterOrTimerInFunction = isLibraryElement || !Section.Input.Equals(member.Section);
               if (stopCounterOrTimerInFunction)
               {
                  CompilerMessage errorWithDetails = CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed", member.TypeData.DisplayName);
                  Declaration.SetError(member.MemberID, MemberProperty.TypeString, errorWithDetails);
                  // Flush the error to xml otherwise Declaration.IsUnconditionalSafe() will fail (complexStorageHasErrors.Assert()).
                  if (Declaration.CanWriteToObjectFrame)
                  {
                     Declaration.StorageManager.FlushDirtyXmlParts();
                  }
               }
               else
               {
                  TypeValidator typeValidator = Declaration.StorageManager.TypeValidator;
                  typeValidator.ReValidateMember(((IMemberPrivate)viewOfInOutInStaticAndTemp.Find(member.MemberID)));
               }
            }
         }
      }

      /// <summary>
      /// Each external type is found by part index or else by block. In order it is checked for
      /// unit access, interface timestamp, offset validity and, outside library elements, name and
      /// namespace; system library types then get version and instance-capability checks. The first
      /// failing check reports the type inconsistent and moves on; remaining types fall back to
      /// their sub-check or a new consistency info.
      /// </summary>
      private bool CheckExternals(List<RefBlockInfo> externals, IExternalTypeManager epm, bool isKnowHowProtectionActive, bool insideTypeLibraryElement)
      {
         bool isUpToDate = true;
         foreach (RefBlockInfo refBlock in externals)
         {
            Automation.ObjectFrame.ICoreObject externalType = refBlock.Block;
            IExternalType et = epm.GetExternalTypeRef(refBlock.SubPartIndex) ?? epm.GetExternalTypeRef(externalType, null);
            // In undo a missing type asks the storage manager to refresh later and returns the
            // previous cached state; outside undo the entry is skipped.
            if (et == null) // old type info gone (with new storage this should no longer happen)
            {
               if (BlockInterfaceContext.IsUndoActive)
               {
                  m_StorageManager.RefreshConsistencyInfoInUndo = true;
                  return m_IsUpToDate;
               }
               continue;
            }
            // Points the stored type at the current block object before any check reads it.
            et.Block = externalType;
            bool validExternalType = IsValidObject(externalType);
            if (validExternalType)
            {
               // Access is checked for InOut only when every usage is InOut, otherwise for Static.
               // Example: usages {InOut, Static} → Static; usages {InOut, InOut} → InOut.
               Section section = et.Usages.All(x => x.Section.Equals(Section.InOut)) ? Section.InOut : Section.Static;
               CompilerMessage errorWithCoreObject = UnitAccessChecker.CheckUnitAccess(externalType, section);
               if (errorWithCoreObject != null)
               {
                  epm.OnExternalConsistencyChanged(et, false, errorWithCoreObject);
                  isUpToDate = false;
                  continue;
               }
               IIECPLTimeStamps twos = (externalType.GetIECPLObject().TimeStamps);
               if (!InternalUtilities.CompareTimeStampsWithOnlinePrecision(refBlock.InterfaceModified,
                      twos.InterfaceModified, Declaration.IsPlusPLC))
               {
                  epm.OnExternalConsistencyChanged(et, false);
                  isUpToDate = false;
                  continue;
               }
               // Offsets stored as invalid while the block now has valid ones mean the stored part
               // is outdated.
               if (!refBlock.OffsetValid && Utilities.OffsetsValid(externalType))
               {
                  epm.OnExternalConsistencyChanged(et, false);
                  isUpToDate = false;
                  continue;
               }
               // Check if this external type is stored in a library (is not in the block who includes it) (PLC Type or EPCL)
               if (!insideTypeLibraryElement && et.LibRef == null)
               {
                  // Verify that the type is also in the current RAM state of the C# adapter FK
                  if (refBlock.PrevBlockName != externalType.GetName() || refBlock.PrevHasNamespace != HasNamespace(externalType))
                  {
                     epm.OnExternalConsistencyChanged(et, false);
                     isUpToDate = false;
                     continue;
                  }
               }
            }

            if (refBlock.FromSystemLibrary)
            {
               if (!refBlock.LibraryVersionInvalid)
               {
                  if (validExternalType)
                  {
                     // A library version differing from the stored reference marks the library
                     // flag; the null error makes the same member be selected.
                     LibBlockRef libRef = PLCLibraryTypeResolver.CreateLibraryPartRef(externalType);

                     if (libRef != null && et.LibRef != null && et.LibRef.Version != libRef.Version)
                     {
                        m_IsAnyLibraryElementInconsistent = true;
                        epm.OnExternalConsistencyChanged(et, false, null); // with null error same member will be selected
                        isUpToDate = false;
                        continue;
                     }

                     // Test restrictions
                     // Example: TON can not be used as FB or Param instance, only in OTS
                     IBlock myBlockRef = IecplUtilities.GetIECPLObject(et.Block) as IBlock;
                     if (myBlockRef != null)
                     {
                        ICodeBlock myBlockWithLibraryRef = Declaration.BlockLogicObject as ICodeBlock;
                        // We are in to quick access mode (iecpl tables are not there e.g. CurrentProgramUnit = null or ComplexStorage is in error state)
                        if (myBlockWithLibraryRef != null && !BlockInterfaceContext.IsUndoActive)
                        {
                           // Static usages need multi-instance capability; Input, InOut and Temp
                           // need parameter-instance capability for that section; Output passes;
                           // any other section needs parameter-instance capability in Static. Each
                           // failure sets an error on the member.
                           var capability = myBlockRef.GetService<IInstanceCapability>();
                           bool isMultiInstanceCapable = capability.IsMultiInstanceCapable(myBlockWithLibraryRef);
                           bool isParamInstanceCapableInStatic = capability.IsParameterInstanceCapable(myBlockWithLibraryRef, Section.Static);
                           bool stopCompilation = false;
                           foreach (Usage usage in et.Usages)
                           {
                              CompilerMessage errorOfUsage = null;
                              if (usage.Section == Section.Static)
                              {
                                 if (!isMultiInstanceCapable)
                                 {
                                    errorOfUsage = epm.BuildErrorForLibraryType(et, "MsgTypeNotSupportedAsMultiinstance");
                                 }
                              }
                              else if (usage.Section == Section.Input || usage.Section == Section.InOut || usage.Section == Section.Temp)
                              {
                                 if (!capability.IsParameterInstanceCapable(myBlockWithLibraryRef, usage.Section))
                                 {
                                    errorOfUsage = epm.BuildErrorForLibraryType(et, "MsgTypeNotSupportedAsParameterInstance");
                                 }
                              }
                              else
                              {
                                 // handle remaining sections: return paramInstanceCapableInStatic as false and stop compilation if this is not supported 
                                 if (usage.Section != Section.Output && !isParamInstanceCapableInStatic)
                                 {
                                    errorOfUsage = epm.BuildErrorForLibraryType(et, "MsgTypeNotAllowed");
                                 }
                              }
                              if (errorOfUsage != null)
                              {
                                 stopCompilation = true;
                                 Declaration.SetError(usage.MemberID, MemberProperty.TypeString, errorOfUsage);
                              }
                           }
                           // With member errors the type is neither reported nor counted against
                           // isUpToDate; the errors are flushed to xml when the declaration may
                           // write.
                           if (stopCompilation)
                           {
                              // Flush the error to xml otherwise Declaration.IsUnconditionalSafe() will fail (complexStorageHasErrors.Assert()).
                              if (Declaration.CanWriteToObjectFrame)
                              {
                                 Declaration.StorageManager.FlushDirtyXmlParts();
                              }
                              continue;
                           }
                        }
                     }
                  }
                  // Reached when the library version is valid and no capability error was found,
                  // also when the block itself is not valid.
                  epm.OnExternalConsistencyChanged(et, true);
                  continue;
               }
               else // Unsupported system library version used.
               {
                  // An unsupported library version reports the type inconsistent with a dedicated
                  // error and marks the library flag.
                  epm.OnExternalConsistencyChanged(et, false, 
                     epm.BuildErrorForLibraryType(et, "MsgTypeDependencyNotSupportedOnTarget"));
                  m_IsAnyLibraryElementInconsistent = true;
                  isUpToDate = false;
                  continue;
               }
            }
            else if (isKnowHowProtectionActive)
            {
               // Know-how protected blocks skip all non-library types past the checks above.
               continue; // otherwise we would log already deleted references in ConsistencyInfos
            }
            if (!validExternalType)
            {
               epm.OnExternalConsistencyChanged(et, false);
               isUpToDate = false;
            }
            else
            {
               // An existing sub-check supplies the state; otherwise CheckExternalConsistency
               // creates a fresh consistency info.
               isUpToDate &= CheckExternalConsistency(m_SubChecksExternals?[externalType], externalType, et, epm);
            }
         }
         return isUpToDate;
      }

      /// <summary>
      /// Like CheckExternals, but a stale structure timestamp, offset-relevant change, name or
      /// namespace change, invalid library version or version mismatch stops the loop and leads to
      /// one reference update instead of per-type reports; unit access is checked only after those
      /// staleness tests.
      /// </summary>
      private bool CheckReferences(List<RefBlockInfo> externals, IExternalTypeReferenceManager epm, bool isKnowHowProtectionActive, bool insideTypeLibraryElement)
      {
         bool isUpToDate = true;
         bool isUpdateNeeded = false;
         foreach (RefBlockInfo refBlock in externals)
         {
            Automation.ObjectFrame.ICoreObject refType = refBlock.Block;
            IExternalType et = epm.GetExternalTypeRef(refBlock.SubPartIndex) ?? epm.GetExternalTypeRef(refType, null);
            if (et == null) // old type info gone (with new storage this should no longer happen)
            {
               if (BlockInterfaceContext.IsUndoActive)
               {
                  m_StorageManager.RefreshConsistencyInfoInUndo = true;
                  return m_IsUpToDate;
               }
               continue;
            }
            et.Block = refType;
            bool validReferenceType = IsValidObject(refType);
            if (validReferenceType)
            {
               IExternalTypeReference refInfo = (IExternalTypeReference)et;
               IIECPLTimeStamps twos = (refType.GetIECPLObject().TimeStamps);
               if (!InternalUtilities.CompareTimeStampsWithOnlinePrecision(refInfo.StructureModified,
                      twos.StructureModified, Declaration.IsPlusPLC))
               {
                  isUpdateNeeded = true;
                  break;
               }
               // Compared exactly, whereas the structure timestamp above uses online precision.
               if (refInfo.OffsetRelevantModified != twos.OffsetRelevantModified)
               {
                  isUpdateNeeded = true;
                  break;
               }

               // Check if this external type is stored in a library (is not in the block who includes it) (PLC Type or EPCL)
               if (!insideTypeLibraryElement && et.LibRef == null)
               {
                  // Verify that the type is also in the current RAM state of the C# adapter FK
                  if (refBlock.PrevBlockName != refType.GetName() || refBlock.PrevHasNamespace != HasNamespace(refType))
                  {
                     isUpdateNeeded = true;
                     break;
                  }
               }

               Section section = et.Usages.All(x => x.Section.Equals(Section.InOut)) ? Section.InOut : Section.Static;
               CompilerMessage errorWithCoreObject = UnitAccessChecker.CheckUnitAccess(refType, section);
               if (errorWithCoreObject != null)
               {
                  epm.OnExternalConsistencyChanged(et, false, errorWithCoreObject);
                  isUpToDate = false;
                  continue;
               }
            }

            // For a system library type in an invalid block nothing is reported here; the loop
            // falls through to the invalid-block report below.
            if (refBlock.FromSystemLibrary)
            {
               if (refBlock.LibraryVersionInvalid)
               {
                  isUpdateNeeded = true;
                  break;
               }
               if (validReferenceType)
               {
                  LibBlockRef libRef = PLCLibraryTypeResolver.CreateLibraryPartRef(refType);

                  if (libRef != null && et.LibRef != null && et.LibRef.Version != libRef.Version)
                  {
                     isUpdateNeeded = true;
                     break;
                  }

                  epm.OnExternalConsistencyChanged(et, true);
                  continue;
               }

               // Do not check if the D or i part is valid here.
               // we can come here after modifications of older storage versions (system library was not stored in that version)
               // D and i part will be updated here with the next build which is triggered by the make jobs.
            }
            else if (isKnowHowProtectionActive)
            {
               continue; // otherwise we would log already deleted references in ConsistencyInfos
            }
            if (!validReferenceType)
            {
               epm.OnExternalConsistencyChanged(et, false);
               isUpToDate = false;
            }
            else
            {
               isUpToDate &= CheckExternalConsistency(m_SubChecksReferences?[refType], refType, et, epm);
            }
         }
         // When an update is needed the result comes only from the updater: false during undo or
         // without write access, else true only for ValidationResult.OK.
         if (isUpdateNeeded)
         {
            return !BlockInterfaceContext.IsUndoActive && Declaration.CanWriteToObjectFrame && ExternalTypeReferenceUpdater.Update(Declaration, true, false, null) == ValidationResult.OK;
         }
         return isUpToDate;
      }

      /// <summary>
      /// True only for a non-empty namespace; a block without the object or namespace service
      /// counts as having none.
      /// </summary>
      private bool HasNamespace(Automation.ObjectFrame.ICoreObject externalType)
      {
         var namespaceEntity = externalType.GetIECPLObject()?.GetService<INamespaceEntity>();
         return !string.IsNullOrEmpty(namespaceEntity?.Namespace);
      }

      /// <summary>
      /// Uses the sub-check's state when one exists, otherwise creates a consistency info through
      /// the derived class, and reports that state for the type before returning it.
      /// </summary>
      private bool CheckExternalConsistency(SubCheck externalConsistency, Automation.ObjectFrame.ICoreObject externalType, IExternalType et, IExternalTypeManager epm)
      {
         bool isUpToDate;
         if (externalConsistency != null)
         {
            isUpToDate = externalConsistency.IsUpToDate;
         }
         else
         {
            Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo c = CreateConsistencyInfo(externalType);
            isUpToDate = c.IsUpToDate;
         }
         epm.OnExternalConsistencyChanged(et, isUpToDate);
         return isUpToDate;
      }

      /// <summary>
      /// Builds a fresh map for the current dependencies, skipping null, self, duplicates and
      /// library blocks. An old sub-check is reused when its root matches; all old entries not
      /// reused are disposed. Example: old {A with root R1, B}, new A with R1 and C → A reused, C
      /// created, B disposed; if A's root changed, A is disposed and recreated.
      /// </summary>
      private PEDictionary<Automation.ObjectFrame.ICoreObject, SubCheck> ManageSubChecks(
         List<RefBlockInfo> dependencies, PEDictionary<Automation.ObjectFrame.ICoreObject, SubCheck> oldChecks)
      {
         var newChecks = new PEDictionary<Automation.ObjectFrame.ICoreObject, SubCheck>();
         foreach (RefBlockInfo refBlock in dependencies)
         {
            ICoreObject dependency = refBlock.Block;
            if (dependency == null || dependency == m_CoreObject || newChecks.ContainsKey(dependency))
            {
               continue;
            }
            var libInfoKH = dependency.GetIECPLObject();
            if (libInfoKH?.PlcLibraryInfo != null)
            {
               continue; // stop checking libraries
            }
            SubCheck c = null;
            if (oldChecks != null && oldChecks.TryGetValue(dependency, out c))
            {
               if (c.ExternalRoot == refBlock.Root)
               {
                  // reuse this check
                  oldChecks.Remove(dependency);
               }
               else
               {
                  c = null; // removed and recreated by the type refererence manager
               }
            }
            if (c == null)
            {
               c = new SubCheck(this, dependency, refBlock.Root, IecplNotificationService);
            }
            newChecks.Add(dependency, c);
         }
         if (oldChecks != null)
         {
            foreach (SubCheck c in oldChecks.Values)
            {
               c.Dispose(this);
            }
         }
         return newChecks;
      }

      /// <summary>
      /// Not supported for an IDB. Searches externals first, then references, sharing
      /// checkedObjects so a block reached both ways is searched once.
      /// </summary>
      public bool CheckDependsOn(ICoreObject coreObject, bool ignoreUDT, HashSet<ICoreObject> checkedObjects)
      {
         if (m_MasterBlock != null)
         {
            throw new InvalidOperationException("check depends for a IDB of " + m_MasterBlock.GetName());
         }
         return CheckDependsOnExternal(coreObject, ignoreUDT, checkedObjects)
            || CheckDependsOnReference(coreObject, ignoreUDT, checkedObjects);
      }

      /// <summary>
      /// Uses the sub-checks when they exist, otherwise reads the dependency list from storage.
      /// </summary>
      private bool CheckDependsOnExternal(ICoreObject coreObject, bool ignoreUDT, HashSet<ICoreObject> checkedObjects)
      {
         if (m_SubChecksExternals != null)
         {
            return CheckDependsOn(coreObject, ignoreUDT, m_SubChecksExternals, checkedObjects);
         }
         List<RefBlockInfo> externalTypes = GetExternalTypes(m_CoreObject, m_StorageManager.ExternalTypeInstanceManager);
         return CheckDependsOn(coreObject, ignoreUDT, checkedObjects, externalTypes);
      }
      /// <summary>
      /// Uses the reference sub-checks when they exist, otherwise reads the referenced blocks from
      /// storage.
      /// </summary>
      private bool CheckDependsOnReference(ICoreObject coreObject, bool ignoreUDT, HashSet<ICoreObject> checkedObjects)
      {
         if (m_SubChecksReferences != null)
         {
            return CheckDependsOn(coreObject, ignoreUDT, m_SubChecksReferences, checkedObjects);
         }
         IExternalTypeReferenceManager epm = m_StorageManager.ExternalTypeReferenceManager;
         List<RefBlockInfo> refTypes = GetReferencedBlocks(m_CoreObject, epm);
         return CheckDependsOn(coreObject, ignoreUDT, checkedObjects, refTypes);
      }

      /// <summary>
      /// Direct dependency first. After that each dependency is marked as visited before it is
      /// searched, so the same block is not searched again through another path.
      /// </summary>
      private bool CheckDependsOn(ICoreObject coreObject, bool ignoreUDT, IDictionary<ICoreObject, SubCheck> subChecks, HashSet<ICoreObject> checkedObjects)
      {
         if (subChecks.ContainsKey(coreObject))
         {
            return true;
         }
         if (checkedObjects == null)
         {
            checkedObjects = new HashSet<ICoreObject>();
         }
         foreach (KeyValuePair<ICoreObject, SubCheck> entry in subChecks)
         {
            if (!checkedObjects.Add(entry.Key)) // don't check this object again
            {
               continue;
            }
            var checker = entry.Value.Checker;
            if (checker != null && checker.CheckDependsOn(coreObject, ignoreUDT, checkedObjects))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// First looks for a direct match in the list, then recurses into each valid, non-library
      /// dependency through its own consistency info; with ignoreUDT, blocks of type class Type are
      /// not searched. Adding to checkedObjects before recursing stops cycles.
      /// </summary>
      private static bool CheckDependsOn(ICoreObject coreObject, bool ignoreUDT, HashSet<ICoreObject> checkedObjects,
          List<RefBlockInfo> dependencies)
      {
         foreach (RefBlockInfo refInfo in dependencies)
         {
            ICoreObject dependency = refInfo.Block;
            if (dependency == coreObject)
            {
               return true;
            }
         }
         if (checkedObjects == null)
         {
            checkedObjects = new HashSet<ICoreObject>();
         }
         foreach (RefBlockInfo refInfo in dependencies)
         {
            ICoreObject dependency = refInfo.Block;
            if (!checkedObjects.Add(dependency) || !IsValidObject(dependency))
            {
               continue; // don't check this object again
            }
            IIECPLObject libInfo = dependency.GetIECPLObject();
            if (libInfo.PlcLibraryInfo != null)
            {
               continue; // stop checking libraries
            }
            if (ignoreUDT && libInfo.Blocktype == BlockClass.Type)
            {
               continue;
            }
            var infoKH = InterfaceModelHelper.GetBlockInterfaceInternal(dependency);
            var checker = infoKH.GetService<Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo>();
            if (checker.CheckDependsOn(coreObject, ignoreUDT, checkedObjects))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// The interface call ignores the boolean result of UpdateInterfaceInternal.
      /// </summary>
      void Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo.UpdateInterface()
      {
         UpdateInterfaceInternal();
      }

      internal abstract bool UpdateInterfaceInternal();

      protected abstract bool CanUpdateInterface();

      public abstract void OnDependenciesChanged(bool isUndoActive = false);

      /// <summary>
      /// Validity test used for the tracked block and all dependency blocks.
      /// </summary>
      protected static bool IsValidObject(ICoreObject coreObject)
      {
         return ModelHelper.IsValidObject(coreObject);
      }

      /// <summary>
      /// Keeps only parts of exact type InterfaceVersionRootData; the stored index is the position
      /// among all parts, not in the result. Example: parts [X, V1, null, V2] → entries with
      /// indexes 1 and 3.
      /// </summary>
      private static List<RefBlockInfo> GetExternalTypes(Automation.ObjectFrame.ICoreObject block, IExternalTypeInstanceManager epm)
      {
         ICoreObject root = InterfaceModelHelper.GetRootPart(block);

         var result = new List<RefBlockInfo>(4);
         using (var parts = InterfaceModelHelper.GetParts(root))
         {
            for (int index = 0; index < parts.Count; index++)
            {
               Automation.ObjectFrame.ICoreObject partCO = parts[index];
               if (partCO != null && partCO.IsExactTypeOf(InterfaceVersionRootData.TypeId))
               {
                  result.Add(new RefBlockInfo(partCO, block, index, epm));
               }
            }
            return result;
         }
      }

      /// <summary>
      /// The index is the position in the referenced block list and is also used to look up the
      /// stored type, which may be null.
      /// </summary>
      private static List<RefBlockInfo> GetReferencedBlocks(ICoreObject block, IExternalTypeReferenceManager epm)
      {
         ICoreObject root = InterfaceModelHelper.GetRootPart(block);

         var result = new List<RefBlockInfo>(4);
         using (var items = InterfaceModelHelper.GetReferencedBlocks(root))
         {
            for (int index = 0; index < items.Count; index++)
            {
               Automation.ObjectFrame.ICoreObject blockType = items[index];
               if (blockType != null)
               {
                  IExternalType type = epm.GetExternalTypeRef(index);
                  result.Add(new RefBlockInfo(blockType, block, index, type));
               }
            }
            return result;
         }
      }

      /// <summary>
      /// The stored flags are narrowed to ushort before being read as TypeFlags, then the
      /// AreOffsetValid bit is tested.
      /// </summary>
      private bool AreOffsetValid(IInterfacePartData data)
      {
         var flags = (TypeFlags)(ushort)data.OffsetInfo.Flags;
         return Utilities.Has(flags, TypeFlags.AreOffsetValid);
      }

      /// <summary>
      /// Used when no sub-check exists for a dependency, to read that dependency's state directly.
      /// </summary>
      protected abstract Siemens.Welrator.Lang.PLInternal.BlockInterface.IConsistencyInfo CreateConsistencyInfo(Automation.ObjectFrame.ICoreObject externalType);

   }
}

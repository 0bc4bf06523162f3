using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.TechnologicalDataBlock;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// Create TOProxies for all TOs
    /// </summary>
    class TOProxyCreator
    {
        /// <summary>
        /// Held for the project's lifetime and cleared in OnProjectClosing; the upload callback
        /// resolves dirty ids through its ProjectContext.
        /// </summary>
        ICorePersistence m_CorePersistence;
        Siemens.Automation.ProjectManager.ITiaProject m_Project;


        #region Notification Handling

        INotificationService m_NotificationService;
        Welrator.PlcLanguages.Online.INotification m_OnlineNotification;
        /// <summary>
        /// Keyed by change type so OnLinkAddedEvent can ask the model changes for its own
        /// subscription and OnProjectClosing can release every subscription.
        /// </summary>
        Dictionary<ModelChangeTypes, NotificationId> m_NotificationIds;
        Welrator.PlcLanguages.BlockLogic.IMDDServiceFactory m_MDDServiceFactory;

        /// <summary>
        /// Does the upload of the current project currently run?
        /// </summary>
        bool m_UploadInProgress;

        /// <summary>
        /// List of objects which might need a TO proxy when the upload finished.
        /// Can contain e.g. declarations or references to optimized structures.
        /// </summary>
        List<ObjectId> m_DirtyObjects;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">Current project</param>
        public TOProxyCreator(Siemens.Automation.ProjectManager.ITiaProject project)
        {
            // Closing is hooked first so every later subscription is released with the project; a
            // throw below still leaves this handler attached.
            m_Project = project;
            m_Project.Closing += OnProjectClosing;

            var workingContext = project.MainPersistence.GetService<IWorkingContextProvider>().WorkingContext;

            // subscribe notifications
            m_CorePersistence = workingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") as ICorePersistence;
            // Without the core persistence no notification service can be reached, so construction
            // fails instead of yielding a creator that never reacts.
            if (m_CorePersistence == null)
            {
                throw new ArgumentException("Unable to load ICorePersistence");
            }
            m_NotificationService = (m_CorePersistence as IServiceProvider).GetService(typeof(Siemens.Automation.ObjectFrame.Notification.INotificationService)) as INotificationService;
            if (m_NotificationService == null)
            {
                throw new ArgumentException("Unable to get INotificationService");
            }
            m_NotificationIds = new Dictionary<ModelChangeTypes, NotificationId>();
            // Only data and code blocks are watched; other link changes never reach
            // OnLinkAddedEvent.
            m_NotificationIds[ModelChangeTypes.Links] = m_NotificationService.SubscribeNotification(NotificationType.Basic,
                ModelChangeTypes.Links,
                new TypeId[]
                {
                    DataBlockData.TypeId,
                    CodeBlockData.TypeId
                },
                OnLinkAddedEvent
                // Subscribe for all links since the optimized block of a DB with reference to a type can change
                // and the reference to the type is not part of the notification changes.
                );

            m_MDDServiceFactory = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IMDDServiceFactoryInternal>(workingContext);
            m_MDDServiceFactory.PLCExchangedEvent += OnPLCExchanged;

            // The upload broker is used without a null check, so construction fails if it cannot
            // be loaded.
            m_OnlineNotification = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<Welrator.PlcLanguages.Online.INotification>
                (((IDlc)m_CorePersistence.ProjectContext).WorkingContext, Welrator.PlcLanguages.StringDefs.BusinessLogicServiceId.GlobalOnlineNotificationBroker);
            m_OnlineNotification.NotifyUpload += OnNotifyUpload;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Creates for the given type object all proxies for the multiinstance sections (CROSS).
        /// Only for MI TOs the TO proxy will be created
        /// </summary>
        /// <param name="persistence"></param>
        public static void CreateAllTOProxies(ICorePersistence persistence)
        {
            // A set, so a block reached both directly and through another block's interface gets
            // createTOProxies only once.
            HashSet<ICoreObject> allMIBlocks = new HashSet<ICoreObject>();
            foreach (ICoreObject obj in MultiInstanceChecks.GetAllObjects(persistence,
                    "DataBlockData", "CodeBlockData"))
            {
                // Callers are gathered before the block itself; because the set ignores duplicates
                // the order does not change the result.
                AddBlocksUsingBlockInterface(obj, allMIBlocks);
                allMIBlocks.Add(obj);
            }
            foreach (ICoreObject coreObject in allMIBlocks)
            {
                TOProxyCreator.createTOProxies(coreObject.GetBlock());
            }
        }


        /// <summary>
        /// Get all MI-TOs (FB and DB) for the given block from its block interface. Returns not only
        /// root members but all members of a MI section, e.g. for nested structures.
        /// </summary>
        /// <param name="block">Block of technological object</param>
        /// <returns>interface members</returns>
        public static IList<IMember> GetMiToMember(IBlock block)
        {
            // A null block gives an empty list rather than an exception, so callers can iterate
            // without checks.
            if (block == null)
            {
                return new List<IMember>();
            }
            return GetMiToMember(block, block.BlockInterface.CreateDataView(DefaultViews.Full));
        }

        /// <summary>
        /// Get all MI-TOs (FB and DB) for the given interface. 
        /// Returns not only root members but all members of a MI section, e.g. for nested structures.
        /// </summary>        
        /// <param name="block">Block of technological object</param>
        /// <param name="member">Member to check</param>
        /// <returns>interface members</returns>
        public static IList<IMember> GetMiToMember(IBlock block, IMember member)
        {
            if (member == null)
            {
                // A null member falls back to the full interface view of the block.
                return GetMiToMember(block);
            }
            var members = new List<IMember>();
            if (block != null)
                GetMiToMember(members, block, member);
            return members;
        }

        /// <summary>
        /// Check if given member is a MI-TO (FB or DB).
        /// </summary>
        public static bool IsMiTO(IBlock block, IMember member)
        {
            bool isLibBlockRef;
            // isLibBlockRef is only needed by the recursive walk and is ignored here.
            return IsMiTOSubType(member.GetSubType(block, out isLibBlockRef), block);
        }
        #endregion


        #region Callbacks
        /// <summary>
        /// Callback for getting towards the project closing.
        /// Frees all given references.
        /// </summary>
        /// <param name="sender">Sender of the notification</param>
        /// <param name="eventArgs">Event args</param>
        void OnProjectClosing(object sender, EventArgs eventArgs)
        {
            // Every subscription taken in the constructor is released here so the closed project's
            // objects are no longer referenced; callbacks arriving afterwards would find null
            // fields.
            m_Project.Closing -= OnProjectClosing;

            if (m_NotificationIds != null)
                foreach (NotificationId id in m_NotificationIds.Values)
                {
                    m_NotificationService.UnsubscribeNotification(id);
                }
            m_NotificationService = null;
            m_NotificationIds = null;

            if (m_MDDServiceFactory != null)
                m_MDDServiceFactory.PLCExchangedEvent -= OnPLCExchanged;
            m_MDDServiceFactory = null;

            if (m_OnlineNotification != null)
                m_OnlineNotification.NotifyUpload -= OnNotifyUpload;
            m_OnlineNotification = null;

            m_CorePersistence = null;
            m_Project = null;
        }


        void OnLinkAddedEvent(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Only objects reported under the Links subscription are examined.
            foreach (ObjectId objId in modelChanges.GetChangedObjects(m_NotificationIds[ModelChangeTypes.Links]))
            {
                ICoreObject obj = null;
                // check links
                IObjectChanges objChanges = modelChanges.GetObjectChanges(objId);
                if (objChanges.IsLinksChanged)
                {
                    foreach (ILinkChange linkChange in objChanges.GetChangedLinks())
                    {
                        // Three cases count: a newly added link from a DB to its type's ident
                        // container, a link to a loadable binary whose parent is a DB, or any link
                        // to a controller target. The last two match on added and removed links
                        // alike.
                        if ((linkChange.IsAdded
                                && (linkChange.Relation.Id == DataBlockData.SWObjectData2TypeOperandIdentContainerData)
                                // DB's links to its type
                                && (linkChange.LinkDestination.GetObjectType().Id == IdentContainerData.TypeId))
                            // FB's/FC's links to its generated DB
                            || ((linkChange.Relation.Id == Parent4LoadableBinaryData.LoadableBinaries.Id)
                                // either its a link to an optimized DB (MI supported)
                                && (linkChange.LinkDestination.GetParent().GetObjectType().Id == DataBlockData.TypeId))
                            || (linkChange.LinkDestination.GetObjectType().Id == S7ControllerTargetData.TypeId)) // or a link to an optimized TO (MI not supported)
                        {
                            obj = m_CorePersistence.ProjectContext.LookupInstance(objId);
                            // One relevant link is enough to handle the object, so the remaining
                            // links are skipped.
                            break;
                        }
                    }
                }
                // If obj is null, the created/deleted links were not relevant for TOProxies
                if (obj != null 
                    && (obj.GetObjectType().Id == DataBlockData.TypeId))
                {
                    // Only DBs can (currently) change between optimized and non optmized.
                    if (TOProxy.GetTOProxies(obj).Count == 0)
                    {
                        // During an upload the id is only remembered; proxies are built once the
                        // upload reports finished, from objects that still exist then.
                        if (m_UploadInProgress)
                        {
                            // Upload could write new TO proxies to S7Program/UserData/plc data types folder.
                            // When upload finished, these written objects are causing the OnLinkAddedEvent callback.
                            // Ignore these objects and write the proxies for objects which existed before the upload started,
                            // or which were changed manually by the user.
                            if (m_DirtyObjects == null)
                            {
                                m_DirtyObjects = new List<ObjectId>();
                            }
                            m_DirtyObjects.Add(objId);
                        }
                        else
                        {
                            // create for DBs the MI Technological DB Proxy
                            createTOProxiesForDB(obj);
                        }                        
                    }
                }
            }
        }


        /// <summary>
        /// Called for blocks whose interface has just been built; objects without a core object are
        /// ignored.
        /// </summary>
        public void OnCreate(IIECPLObject createdObject)
        {
            ICoreObject iCoreObjectOfCreatedObject = ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)createdObject).CoreObject;
            if (iCoreObjectOfCreatedObject == null)
            {
                return;
            }
            // Only create TOProxies, when interface is created
            // which can only happen after the whole block is created.
            if (iCoreObjectOfCreatedObject.GetObjectType().Id == CodeBlockData.TypeId)
            {
                IBlock block = iCoreObjectOfCreatedObject.GetBlock();
                string subType = iCoreObjectOfCreatedObject.GetSubType();
                // A TO template FB has no instance of its own, so only blocks whose data
                // interfaces use it are updated, and only when the technology service reports
                // multi-instance support for the matching DB subtype.
                if (subType.StartsWith("FB.TO.", StringComparison.Ordinal))
                {
                    // FB has pointer behavior and we have its user interface here.
                    // No access to CoreObject data model for TOProxies.
                    if (IsMiTOSubType(subType, block))
                    {
                        // Update Multi Instances of other Technolgical Objects of this type.
                        HashSet<ICoreObject> miBlocks = new HashSet<ICoreObject>();
                        AddBlocksUsingBlockInterface(iCoreObjectOfCreatedObject, miBlocks);
                        foreach (ICoreObject miBlock in miBlocks)
                        {
                            createTOProxies(miBlock.GetBlock());
                        }
                    }
                    // else not a TO Template
                }
                else if (iCoreObjectOfCreatedObject.TryGetLinkedObjects(CodeBlockData.CurrentInterface, GetLinkedObjectsFlags.ResolveLibraries | GetLinkedObjectsFlags.ExcludeOnline).IsNullOrEmpty())
                {
                    // The OnCreateCallback is called  
                    //   - one time when the complete block user interface is created
                    //   - several times when the runtime flags are set from the user interface, but callbacks are not yet allowed
                    if (m_UploadInProgress)
                    {
                        if (m_DirtyObjects == null)
                        {
                            m_DirtyObjects = new List<ObjectId>();
                        }
                        m_DirtyObjects.Add(iCoreObjectOfCreatedObject.Id);
                    }
                    // else: other runtime property changed. All blocks with technological objects in its data interface are already in work.
                    
                    return;
                }
                else
                {
                    // Create TOProxy for the just finished code block containing the TO instance
                    createTOProxies(block);

                    // User has changed a TO template e.g.
                    // IMPORTANT: Since TO proxies of dependend generated blocks can't be deleted (see m_UploadInProgress) when opening a project,
                    // new TO proxys have also to be created for these blocks
                    ICoreObjectCollection allGeneratedBlocks = iCoreObjectOfCreatedObject.TryGetLinkedObjects(FunctionalObjectData.GeneratedByThis, GetLinkedObjectsFlags.ResolveLibraries | GetLinkedObjectsFlags.ExcludeOnline);
                    // Generated blocks that already have proxies are left alone; only those
                    // without any get a full create.
                    if (allGeneratedBlocks.IsNullOrEmpty())
                    {
                        return;
                    }
                    foreach (ICoreObject generatedBlock in allGeneratedBlocks)
                    {
                        if ((generatedBlock != null) && (TOProxy.GetTOProxies(generatedBlock).Count == 0))
                        {
                            createTOProxies(generatedBlock.GetBlock());
                        }
                    }
                }
                
            }                    
            else if (iCoreObjectOfCreatedObject.GetObjectType().Id == DataBlockData.TypeId)
            {
                // Create proxies for DB block. Existing proxies are deleted before at project load and
                // updated at every compile, therefore only create proxies here.
                createTOProxies(iCoreObjectOfCreatedObject.GetBlock());
            }
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Check if given subtype is an MI-TO (FB and DB) 
        /// </summary>
        /// <param name="subType">The subtype of the block</param>
        /// <right>none</right>
        static bool IsMiTOSubType(string subType, IBlock block)
        {                    
            // Both FB and DB TO subtypes qualify; the FB form is mapped to the DB subtype because
            // support is looked up per DB type. False when the technology service cannot be
            // loaded.
            if ((subType.StartsWith("FB.TO.", StringComparison.Ordinal) || subType.StartsWith("DB.TO.", StringComparison.Ordinal)) 
                && ((block as IBusinessLogicObject).CoreObject.Context as IDlc)?.WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService") as ITechnologicalService is ITechnologicalService technologicalService)
            {
                return technologicalService.HasMultiInstanceSupport("DB." + subType.Substring(3));
            }
            return false;
        }

        /// <summary>
        /// Check if given member is a MI-TO (FB/DB) 
        /// </summary>
        static bool IsMiTO(IMember member, IBlock block, out bool isLibBlockRef)
        {
            return IsMiTOSubType(member.GetSubType(block, out isLibBlockRef), block);
        }


        /// <summary>
        /// get all MI-TO (FB or DB) from given member. Gets the members of the static section.
        /// </summary> 
        static void GetMiToMember(IList<IMember> members, IBlock block, IMember member)
        {
            if (block == null)
            {
                return;
            }
            // Only static members are walked (where the multi-instance service looks for them); another
            // member ends that branch, including its children.
            if (member.Section != Section.Static) // only relevant for the static section
            {
                return;
            }

            bool isLibBlockRef;
            if (IsMiTO(member, block, out isLibBlockRef))
            {
                members.Add(member);
            }
            else if (!isLibBlockRef)
            {
                // Search all FB/DB valued members for multi instances
                // but not in types.
                foreach (IMember sectionMember in member)
                {
                    GetMiToMember(members, block, sectionMember);
                }
            }
        }
        static void GetMiToMember(IBlock block, IList<IMember> members, IMemberDataView memberItem)
        {
            // Get all members of the static section, also nested ones
            var memberSection = MemberViewUtils.GetSection(memberItem, Section.Static);
            // A view without a static section yields no members.
            if (memberSection == null)
            {
                return;
            }
            foreach (IMember member in memberSection)
            {
                GetMiToMember(members, block, member);
            }
        }
        static IList<IMember> GetMiToMember(IBlock block, IMemberDataView memberRoot)
        {
            var members = new List<IMember>();
            GetMiToMember(block, members, memberRoot);
            return members;
        }


        /// <summary>
        /// Create all MI-TO proxies for given block.
        /// </summary>        
        static void createTOProxies(IBlock block)
        {
            foreach (IMember member in GetMiToMember(block))
            {
                // Existing proxies are kept; only missing ones are created, so repeated calls do
                // not duplicate proxies.
                if (TOProxy.GetTOProxy((block as IBusinessLogicObject).CoreObject, member) == null)
                {                    
                    TOProxyDOL.CreateTechnologicalDataBlockProxy(member);
                }
            }
        }


        /// <summary>
        /// Create MI-TO proxies for all users of the given MI DB.
        /// </summary>
        void createTOProxiesForDB(ICoreObject coreObject)
        {
            // The DB's proxies are derived from those of the block it was generated from; without
            // that source or its proxies nothing is created.
            ICoreObject typeCoreObject = coreObject.GetLinkedObject(CanBeGeneratedFromFunctionalObjectData.IsGeneratedFrom);
            ICoreObjectCollection toProxies = typeCoreObject == null ? null : TOProxy.GetTOProxies(typeCoreObject);

            if (toProxies.IsNullOrEmpty())
            {
                return;
            }
            
            foreach (ICoreObject proxyObject in toProxies)
            {
                AccessPath accessPath = proxyObject.GetTOProxyDOL().AccessPath;
                // Each source proxy's access path is resolved in the DB; paths missing there are
                // skipped, and the source proxy's subtype is reused for the new one.
                IMember memberOfOptimizedObject = coreObject.GetMember(accessPath);

                // No proxy exists for this member in the new object
                if ((memberOfOptimizedObject != null) && (TOProxy.GetTOProxy(coreObject, memberOfOptimizedObject) == null))
                {
                    TOProxyDOL.CreateTechnologicalDataBlockProxy(memberOfOptimizedObject, proxyObject.GetSubType());
                }
            }
        }


        /// <summary>
        /// Add all FB/FC/DB instances which use the given callee's data interface recursivly.
        /// Equal to check for all blocks if its static data interface uses any member of the other
        /// block's data interface, with the help of declaration table and structural change detection.
        /// </summary>
        /// <param name="callee">Callee</param>
        /// <param name="miBlocks">List to add all caller blocks recursivly</param>
        static void AddBlocksUsingBlockInterface(ICoreObject callee
            , HashSet<ICoreObject> miBlocks)
        {
            foreach (ICoreObject caller 
                in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(callee, false
                    , true // Data
                    , false // Variables
                    , false)) // Constants (Constants can't have TOProxies)
            {
                // Add returns false for blocks already seen, which ends the recursion and prevents
                // endless loops on cyclic interface use.
                if (miBlocks.Add(caller))
                {
                    // New block, e.g. 
                    // FB user TO (interface change triggered update of TO proxy)
                    // Test TO ( createTOProxies )
                    AddBlocksUsingBlockInterface(caller, miBlocks);
                }
                // else already checked, recusion end
            }
        }
        #endregion

        #region Download Handling
        /// <summary>
        /// Creates the AccessPath to all TO-AccessPoints
        /// </summary>
        /// <param name="sender">Sender of the notification</param>
        /// <param name="eventArgs">Event args</param>
        private void OnPLCExchanged(object sender, PLCExchangedEventArgs eventArgs)
        {
            ICoreObject controller = eventArgs.ControllerTarget;
            IObjectTypeInfo tOProxyType = controller.Context.Meta.GetObjectType(TechnologicalDataBlockProxyData.FullName);

            // Every proxy linked to the exchanged controller gets its name recomputed against the
            // new target.
            foreach (var TOProxyDictionary in controller.GetLinkedObjects(S7ControllerTargetData.InverseTarget, tOProxyType, GetLinkedObjectsFlags.CollectionAsValue))
            {
                ((ICoreObject)TOProxyDictionary).GetTOProxyDOL().UpdateName();
            }
        }


        /// <summary>
        /// Callback for uploads
        /// </summary>
        private void OnNotifyUpload(object sender, Welrator.PlcLanguages.Online.NotificationEventArgs eventArgs)
        {
            // Only ongoing notifications matter; other types are ignored whatever their flags.
            if (eventArgs.NotificationType != Siemens.Welrator.PlcLanguages.Online.NotificationType.Ongoing)
            {
                return;
            }
            // Finished is handled before Started so that, if one notification carries both,
            // pending objects are processed first and the flag ends up set.
            if (eventArgs.Finished)
            {
                m_UploadInProgress = false;
                if (m_DirtyObjects != null)
                {
                    if (m_DirtyObjects.Count > 0)
                    {
                        foreach (ObjectId objId in m_DirtyObjects)
                        {
                            ICoreObject obj = m_CorePersistence.ProjectContext.LookupInstance(objId);
                            // Objects deleted during the upload no longer resolve and are dropped.
                            if (obj != null)
                            {
                                TypeId typeId = obj.GetObjectType().Id;
                                if (typeId == DataBlockData.TypeId)
                                {
                                    createTOProxiesForDB(obj);
                                }
                                else if (typeId == CodeBlockData.TypeId)
                                {
                                    // create proxies for FBs user TOs, changed declarations and optimized/nonoptimized refrences
                                    createTOProxies(obj.GetBlock());
                                }   
                                // else nothing
                            }
                            // else already deleted
                        }
                        // Cleared after processing so a later upload does not handle the same ids
                        // again.
                        m_DirtyObjects.Clear();
                    }
                    // else nothing to do, but uploaded   
                }
                // else not required, but possible
            }
            if (eventArgs.Started)
            {
                m_UploadInProgress = true;
                // Ids from an interrupted earlier upload are dropped when a new one starts.
                if (m_DirtyObjects != null)
                {
                    // new Upload started, since eventArgs.Started is true here.
                    m_DirtyObjects.Clear();
                }
            }
        }
        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.Lang.ProgUnit;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    /// <summary>
    /// This class represents a queue entry for the notification queue for notifications on unit changes.
    /// </summary>
    internal class UnitChangedManager : NotificationQueueEntry
    {
        #region Fields

        /// <summary>
        /// The notification collector helper
        /// </summary>
        private readonly IUnitCodeElementNotificationArgsHelper m_NotificationCollectorHelper;

        /// <summary>
        /// This is a dummy object because <see cref="DefaultEventDispatcher" /> needs it.
        /// </summary>
        readonly IDictionary<ICoreObject, int> m_NumberChangedDictDummy = new PEDictionary<ICoreObject, int>();

        #endregion // end of Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitChangedManager"/> class.
        /// </summary>
        /// <param name="collectorHelper">The collector helper.</param>
        public UnitChangedManager(IUnitCodeElementNotificationArgsHelper collectorHelper)
            : base(SubscriptionKeys.OnUnitCodeElementUnitChanged)
        {
            // The collector helper is required; HandleNotification reads all of its collections
            // without checking.
            if (collectorHelper == null)
            {
                throw new ArgumentNullException(@"collectorHelper");
            }

            m_NotificationCollectorHelper = collectorHelper;
        }

        #endregion // end of Constructors

        #region methods

        /// <summary>
        /// Handles the notification.
        /// </summary>
        /// <param name="notificationHandler">Object that handles the actual notification.</param>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // All callbacks for one unit change are issued inside a single transaction of the
            // handler.
            using (notificationHandler.Transaction())
            {
                // Only blocks get IO tag conflicts due to changed units!
                // Is one of the blocks changed?
                if (m_NotificationCollectorHelper.BlockWithChangedUnit.Contains(
                                 ((IUnitChangeHandler) notificationHandler).ContextObjectId))
                {
                    // The handler is cast to IUnitChangeHandler; a handler that does not implement
                    // it causes an InvalidCastException here.
                    notificationHandler.OnUnitContextChanged(notificationHandler.GetActiveEventDispatcher());
                }

                // Are there any changes in code blocks CB
                var cbes = m_NotificationCollectorHelper.CbChanged;
                // Each category is only reported when something was collected, so handlers get no
                // calls with empty collections.
                if (cbes.Count != 0)
                {
                    // The dummy dictionary is always empty; it only fills the parameter that the
                    // dispatcher signature requires.
                    notificationHandler.OnBlockModified(cbes, m_NumberChangedDictDummy);
                }

                // Are there any changes in data blocks DB
                var dbes = m_NotificationCollectorHelper.DbChanged;
                if (dbes.Count != 0)
                {
                    notificationHandler.OnDataBlockModified(dbes, m_NumberChangedDictDummy);
                }

                // Are there any changes in user type (definition) UDT
                var udtes = m_NotificationCollectorHelper.UdtChanged;
                if (udtes.Count != 0)
                {
                    notificationHandler.OnDataTypeModified(udtes);
                }

                // Is there a changes to symbolic name of tag (if it is a 'real' tag)?
                var tages = m_NotificationCollectorHelper.TagChanged;
                if (tages.Count != 0)
                {
                    notificationHandler.OnTagModified(tages);
                }

                // Is there a changes to a symolic name of constant (if it is a 'real' constant)?
                var cies = m_NotificationCollectorHelper.GlobalConstantChanged;
                if (cies.Count != 0)
                {
                    notificationHandler.OnTagConstantModified(cies, notificationHandler.GetActiveEventDispatcher());
                }
            }
        }

        /// <summary>
        /// Collects the relevant notifications.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void CollectRelevantNotifications(SplSwUnitEventArgs args)
        {
            // Clear all collectors (before we try to add new ones).
            m_NotificationCollectorHelper.CollectRelevantNotifications(args,
                                                                       CollectorMode.Tags | CollectorMode.Blocks);
        }

        #endregion // end of methods
    }

    /// <summary>
    /// This helper gathers the blocks, data types, tags and constants affected by one unit change
    /// event. Every entry shares the same single-element attribute list built from the constructor
    /// argument.
    /// </summary>
    internal class UnitCodeElementNotificationArgsHelper : IUnitCodeElementNotificationArgsHelper
    {
        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="changeType"></param>
        public UnitCodeElementNotificationArgsHelper(NotificationChangeTypes changeType,
            PlcLanguages.Utilities.IIecplFacade iecplFacadeAccessor)
        {
            if (iecplFacadeAccessor == null)
            {
                throw new ArgumentNullException(@"iecplFacadeAccessor");
            }

            // The list holds exactly the one change type given here and is shared by reference as
            // the value of every collected entry.
            m_UnitChangedAttributes.Add(changeType);
            m_IecplFacadeAccessor = iecplFacadeAccessor;
        }

        #region fields

        public IDictionary<ICoreObject, IList<NotificationChangeTypes>> CbChanged { get; } =
            new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();

        public IDictionary<ICoreObject, IList<NotificationChangeTypes>> DbChanged { get; } =
            new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();

        public IDictionary<ICoreObject, IList<NotificationChangeTypes>> UdtChanged { get; } =
            new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();

        public IDictionary<IImTag, IList<NotificationChangeTypes>> TagChanged { get; } =
            new PEDictionary<IImTag, IList<NotificationChangeTypes>>();

        public IDictionary<IIMConstant, IList<NotificationChangeTypes>> GlobalConstantChanged { get; } =
            new PEDictionary<IIMConstant, IList<NotificationChangeTypes>>();

        public IList<ObjectId> BlockWithChangedUnit { get; } = new PEList<ObjectId>();

        readonly IList<NotificationChangeTypes> m_UnitChangedAttributes = new List<NotificationChangeTypes>();

        readonly PlcLanguages.Utilities.IIecplFacade m_IecplFacadeAccessor;

        #endregion // end of fields

        #region public methods

        /// <summary>
        /// Collects the relevant notifications.
        /// </summary>
        /// <param name="args"> </param>
        /// <param name="mode"></param>
        public void CollectRelevantNotifications(SplSwUnitEventArgs args, CollectorMode mode)
        {
            // The collections are cleared before each run, so results always reflect only the
            // latest event.
            if (args == null)
            {
                throw new ArgumentNullException(@"args");
            }

            // Clear all collectors (before we try to add new ones).
            ResetChanges();

            if (mode.HasFlag(CollectorMode.Tags) || mode.HasFlag(CollectorMode.Blocks))
            {
                foreach (ISwUnitChangeable nextChangeableObject in args.ChangedObjects)
                {
                    // Objects that are not code elements become null and are skipped by both
                    // collectors.
                    ISplSwUnitCodeElement codeElem = nextChangeableObject as ISplSwUnitCodeElement;
                    if (mode.HasFlag(CollectorMode.Blocks))
                    {
                        CollectUnitChangesForBlocks(codeElem);
                    }

                    if (mode.HasFlag(CollectorMode.Tags))
                    {
                        CollectUnitChangesForTags(codeElem, args);
                    }
                }
            }
        }

        #endregion // end of public methods

        #region private methods

        private void ResetChanges()
        {
            BlockWithChangedUnit.Clear();
            CbChanged.Clear();
            DbChanged.Clear();
            UdtChanged.Clear();
            TagChanged.Clear();
            GlobalConstantChanged.Clear();
        }

        private void CollectUnitChangesForBlocks(ISplSwUnitCodeElement codeElem)
        {
            if (codeElem == null)
            {
                return;
            }

            // Collect BlockId
            ICoreObject blockCoreObj = codeElem.CoreObject;
            PlcLanguages.BlockLogic.IIECPLObject iecplBlock = m_IecplFacadeAccessor.GetIECPLObject(blockCoreObj);
            if (iecplBlock == null)
            {
                return;
            }

            // A block may come up more than once in one event; the id is added only once.
            if (BlockWithChangedUnit.Contains(blockCoreObj.Id) == false)
            {
                BlockWithChangedUnit.Add(blockCoreObj.Id);
            }

            // Attention: m_CB*, m_DB* and m_UDT* lists contain all blocks  that can be handled by an update.
            var blbk = iecplBlock.Blocktype;
            switch (blbk)
            {
                case BlockClass.BlockOb:
                case BlockClass.BlockTypeFunction:
                case BlockClass.BlockTypeFunctionblock:
                case BlockClass.InterfaceDescriptionTypeInterface:
                case BlockClass.BlockLibraryFunction:
                    // The indexer sets the entry, so the same block appearing twice in
                    // ChangedObjects within one event keeps a single entry.
                    CbChanged[blockCoreObj] = m_UnitChangedAttributes;
                    break;

                case BlockClass.BlockTypeDataBlock:
                case BlockClass.BlockTypeGlobalDataBlock:
                    DbChanged[blockCoreObj] = m_UnitChangedAttributes;
                    break;

                case BlockClass.BlockTypeDataType:
                case BlockClass.TechnologicalObject:
                case BlockClass.DriveObject:
                    UdtChanged[blockCoreObj] = m_UnitChangedAttributes;
                    break;

                // Unknown block
                default:
                    // Block classes not listed are still recorded in BlockWithChangedUnit but
                    // belong to none of the categories.
                    break;
            }
        }

        private void CollectUnitChangesForTags(ISplSwUnitCodeElement codeElem, SplSwUnitEventArgs args)
        {
            if ((codeElem == null) || (args.ChangedSubObjects == null))
            {
                return;
            }

            // Only code elements that have sub-object entries in the event yield tags or
            // constants.
            if (!args.ChangedSubObjects.TryGetValue(codeElem, out IList<IBLTag> blTags))
            {
                return;
            }

            // The tag service is looked up lazily, only once per code element, and only when a
            // non-constant tag occurs.
            ITagService tagService = null;

            foreach (IBLTag nextTag in blTags)
            {
                // Is this a global constant or a user constant?
                if (nextTag.IsTagConstant())
                {
                    // This is a constant
                    IIMConstant imConstant = ConstantsSubsystem.FromIBLTag(nextTag);
                    // Add throws if the same constant already appears in the collection for this
                    // event.
                    GlobalConstantChanged.Add(imConstant, m_UnitChangedAttributes);
                }
                else
                {
                    // This is a tag
                    if (tagService == null)
                    {
                        tagService = IdentManagerInternalHelper.GetTagService(codeElem.CoreObject);
                    }

                    IImTag imTag = ImTagFactory.GetImTag(nextTag, tagService);
                    TagChanged.Add(imTag, m_UnitChangedAttributes);
                }
            }
        }

        #endregion // end of private methods
    }
}

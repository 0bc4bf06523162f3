/*
 * Holds the mutable state of one download run: a dictionary of download items keyed by online ID,
 * the selected command, configured-type lists, tag and constant differences, and references to the
 * offline model, the online model and an MDD service. Callers fill and query the items through the
 * IPlusDownloadDescription members. AddItem creates an item only for an ID that is not yet known,
 * while ChangeItem overwrites all four states of an existing item. IsSwUp2Date works out from the
 * item actions and the command whether anything is left to load. Dispose releases the creation
 * strategy, the online model, the registered MDD service and the offline model, and from then on
 * setting OfflineModel throws.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Actions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.CompareAlgorithms;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.ItemInfoCollector;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.ModeSelectors;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Support;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.UndoStrategies;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Undo;
using Siemens.Welrator.Lang.BlockLogic.DOL.ProgUnitCompareInternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal sealed partial class PlusLoadContextData : IPlusLoadContextData, IDisposable, IPlusDownloadDescription
    {
        //--- DATA ---------------------------------------------------------------------------
        private readonly IPlusLoadContext    m_PlusLoadContext         = null;

        private OmspTypeInfos                m_TypeInfoBuilder         = null;
        private PlusDownloadCommand          m_DownloadCommand         = PlusDownloadCommand.None;
        private bool                         m_DownloadWithTagsAndConstants = false;

        /// <summary>
        /// The initializer and the constructor both create this list, so it starts empty. The
        /// public setter can still replace it with another list or with null.
        /// </summary>
        private List<uint>                   m_configuredTypesDeleteList = new List<uint>();
        private List<uint>                   m_configuredTypesDownloadList  = new List<uint>();
        /// <summary>
        /// This field is internal, so code in the assembly can write it directly as well as through
        /// the explicitly implemented DownloadInStopRequired property; both routes share this one
        /// flag.
        /// </summary>
        internal bool                        m_DownloadInStopRequired = false;
        private IOfflineModel m_OfflineModel = null;
        /// <summary>
        /// This object owns the online model. The OnlineModel setter disposes the model it
        /// replaces, and Dispose disposes the current one.
        /// </summary>
        private IOnlineModel m_OnlineModel = null;
        private ITargetCultureDownloadProvider m_CultureDownloadProvider = null;

        private List<SimaticAddressRange>    m_DifferentTagAreas       = null;
        private List<IBlockDescription>      m_DifferentConstants      = null;

        /// <summary>
        /// The constructor creates this dictionary and hands the same instance to
        /// DataBlockValueHandlingSettings. The DownloadItems setter only swaps this field and does
        /// not rebuild those settings.
        /// </summary>
        private Dictionary<OnlineID, IPlusDownloadItem> m_DownloadItems;
        private IMDDService                  m_MddService              = null;
        private IMDDServiceFactoryInternal   m_MddServiceFactory       = null;
        /// <summary>
        /// This is the registration cookie of the MDD service instance. Dispose passes it to
        /// UnRegisterSpecificMDDServiceInstance and then sets it back to 0.
        /// </summary>
        private int                          m_MddServiceCookie        = 0;
        private IConfiguredTypesComparer     m_configuredTypesComparer = null;
        private DateTime                     m_DownloadTimestamp;
        private IUnitLoadContext m_UnitLoadContext;
        /// <summary>
        /// Only Dispose sets this flag, and only the OfflineModel setter reads it. All other
        /// members keep working after disposal.
        /// </summary>
        private bool m_Disposed = false; 

        public Dictionary<OnlineID, IPlusDownloadItem> DownloadItems
        {
            get { return m_DownloadItems; }
            set
            {
                m_DownloadItems = value;
            }
        }

        public List<SimaticAddressRange> DifferentTagAreas
        {
            get { return m_DifferentTagAreas; }
            set { m_DifferentTagAreas = value; }
        }

        public List<IBlockDescription> DifferentConstants
        {
            get { return m_DifferentConstants; }
            set { m_DifferentConstants = value; }
        }

        public bool DownloadWithTagsAndConstants
        {
            get { return m_DownloadWithTagsAndConstants; }
            set { m_DownloadWithTagsAndConstants = value; }
        }

        public int MddServiceCookie
        {
            get { return m_MddServiceCookie; }
            set
            {
                m_MddServiceCookie = value;
            }
        }

        public IMDDServiceFactoryInternal MddServiceFactory
        {
            get
            {
                return m_MddServiceFactory;
            }
            set
            {
                m_MddServiceFactory = value;
            }
        }

        public IMDDService MddService
        {
            get { return m_MddService; }
            set
            {
                m_MddService = value;
            }
        }

        public IMDDPlusServiceDownload MddServiceDownload
        {
            // Returns null when the service's DownloadAttributes is not an
            // IMDDPlusServiceDownload. If MddService is null, the member access throws
            // NullReferenceException.
            get { return m_MddService.DownloadAttributes as IMDDPlusServiceDownload; }
        }

        public IMDDPlusServiceEdit MddServiceEdit
        {
            // Behaves like MddServiceDownload but reads EditAttributes: the cast gives null on a
            // type mismatch, and a null MddService throws.
            get { return m_MddService.EditAttributes as IMDDPlusServiceEdit; }
        }

        public IConfiguredTypesComparer ConfiguredTypesComparer
        {
            get { return m_configuredTypesComparer; }
            set { m_configuredTypesComparer = value; }
        }

        public OmspTypeInfos TypeInfoBuilder
        {
            get { return m_TypeInfoBuilder; }
            set { m_TypeInfoBuilder = value; }
        }

        public List<uint> ConfiguredTypesDeleteList
        {
            get { return m_configuredTypesDeleteList; }
            set { m_configuredTypesDeleteList = value; }
        }

        public List<uint> ConfiguredTypesDownloadList
        {
            get { return m_configuredTypesDownloadList; }
            set { m_configuredTypesDownloadList = value; }
        }

        public IOfflineModel OfflineModel
        {
            get
            {
                return this.m_OfflineModel;
            }
            set
            {
                // Blocks assigning a new offline model after Dispose, because that model would
                // never be disposed.
                if (m_Disposed)
                    throw new ObjectDisposedException("The object has been disposed already!");

                m_OfflineModel = value;
            }
        }

        public IOnlineModel OnlineModel
        {
            get
            {
                return this.m_OnlineModel;
            }
            set
            {
                // Assigning the current model again does nothing. Without this check, the setter
                // would dispose the very model it is about to store.
                if (m_OnlineModel == value)
                    return;

                // The old model is disposed before it is replaced, so anyone who assigns a model
                // hands ownership to this object. Assigning null disposes the current model and
                // leaves none.
                if (m_OnlineModel != null)
                    m_OnlineModel.Dispose();
                m_OnlineModel = value;
            }
        }

        public ITargetCultureDownloadProvider CultureDownloadProvider
        {
            get
            {
                return this.m_CultureDownloadProvider;
            }
            set 
            {
                m_CultureDownloadProvider = value;
            }
        }

        public CreateOnlineModelStrategy CreateOnlineModelStrategy
        {
            get;
            set;
        }


        public DateTime DownloadTimestamp
        {
            get
            {
                return this.m_DownloadTimestamp;
            }
            set
            {
                this.m_DownloadTimestamp = value;
            }
        }

        
        /// <summary>
        /// Returns false when the connection or its offline target is null. Otherwise the answer
        /// comes from VersionInfo for that target.
        /// </summary>
        internal static bool IECPLIsDisabled(ILoadConnectionDecorator loadConnection)
        {            
            return loadConnection != null && loadConnection.OfflineTarget != null
                   && VersionInfo.IsIECPLDisabledForTarget(loadConnection.OfflineTarget);
        }

        public bool IsSwUp2Date
        {
            // Counts the items whose action is neither ConfiguredTypeDelete nor Nothing; the
            // software is up to date only when that count is zero and the command is not Reset.
            // For example, two items with Nothing and ConfiguredTypeDelete and command None give
            // true, while the same items with command Reset give false. An empty dictionary counts
            // as up to date unless the command is Reset.
            get { return this.DownloadItems.Values.Count(item =>
                        item.Action != PlusDownloadAction.ConfiguredTypeDelete &&
                        item.Action != PlusDownloadAction.Nothing) <= 0 &&
                        ((IPlusDownloadDescription)this).Command != PlusDownloadCommand.Reset;
            }
        }

        public IUnitLoadContext UnitLoadContext
        {
            get
            {
                // Created lazily from the load context on first read. Setting the property to null
                // makes the next read create a fresh UnitLoadContext.
                if (m_UnitLoadContext == null)
                    m_UnitLoadContext = new UnitLoadContext(m_PlusLoadContext);
                return m_UnitLoadContext;
            }
            set { m_UnitLoadContext = value; }
        }

        public PlusLoadContextData(IPlusLoadContext loadContext)
        {
            m_PlusLoadContext = loadContext;

            // The constructor sets up empty lists and an empty item dictionary, so the getters do
            // not return null unless a setter later assigns null.
            m_configuredTypesDeleteList = new List<uint>();
            m_configuredTypesDownloadList = new List<uint>();
            m_DownloadItems = new Dictionary<OnlineID, IPlusDownloadItem>();
            // The settings are built once, here, from the freshly created dictionary. The property
            // has no setter.
            DataBlockValueHandlingSettings = new Load.DOL.Online.Plus.Download.DataBlockValueHandlingSettings(m_DownloadItems);            
        }

        /// <summary>
        /// A plain record of one object's download state. The nested subclasses below only give it
        /// a distinct runtime type.
        /// </summary>
        internal class PlusDownloadItem : IPlusDownloadItem
        {
            //--- DATA ---------------------------------------------------------------------------
            internal OnlineID m_Id;
            /// <summary>
            /// The four state fields are internal so that ChangeItem can rewrite them in place.
            /// Only Action also has a public setter.
            /// </summary>
            internal PlusDownloadCompareState m_CompareState;
            internal PlusDownloadCompareDescription m_CompareDescription;
            internal PlusDownloadSyncDescription m_SyncDescription;
            internal PlusDownloadAction m_Action;

            /// <summary>
            /// Any state not passed in starts as Unchecked, None, NoSync and Unknown.
            /// </summary>
            public PlusDownloadItem(OnlineID id,
                                     PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                     PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                     PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                     PlusDownloadAction action = PlusDownloadAction.Unknown)
            {
                m_Id = id;
                m_CompareState = compareState;
                m_CompareDescription = compareDesc;
                m_SyncDescription = syncDesc;
                m_Action = action;
            }

            #region IPlusDownloadItem Members

            public OnlineID Id
            {
                get { return this.m_Id; }
            }

            public PlusDownloadCompareState CompareState
            {
                get { return this.m_CompareState; }
            }

            public PlusDownloadCompareDescription CompareDescription
            {
                get { return this.m_CompareDescription; }
            }

            public PlusDownloadSyncDescription SyncDescription
            {
                get { return this.m_SyncDescription; }
            }

            public PlusDownloadAction Action
            {
                get
                {
                    return this.m_Action;
                }
                set
                {
                    this.m_Action = value;
                }
            }

            #endregion

            public override string ToString()
            {
                // OnlineRid IDs print as eight upper-case hex digits after "0x", so a rid of 255
                // gives "0x000000FF". Any other ID type uses its own ToString, still after the
                // "0x" prefix, followed by the four states in field order.
                return "{ " + this.GetType()?.ToString() + "(0x" +
                    (this.m_Id is OnlineRid ? ((uint)(OnlineRid)this.m_Id).ToString("X8") : this.m_Id.ToString())
                    + ", " + m_CompareState.ToString() + ", " + m_CompareDescription.ToString()
                    + ", " + m_SyncDescription.ToString() + ", " + m_Action.ToString() + ") }";
            }
        }

        /// <summary>
        /// The only nested subclass here that adds an interface, IPlusDownloadBlock. Otherwise it
        /// passes every argument straight to PlusDownloadItem.
        /// </summary>
        internal class PlusDownloadBlock : PlusDownloadItem, IPlusDownloadBlock
        {
            public PlusDownloadBlock(OnlineID id,
                                      PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                      PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                      PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                      PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        /// <summary>
        /// Like the other subclasses below, this adds no members and only marks the item kind by
        /// its type. The constructor defaults match the base class.
        /// </summary>
        internal class PlusDownloadEvent : PlusDownloadItem
        {
            public PlusDownloadEvent(OnlineID id,
                                      PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                      PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                      PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                      PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        internal class PlusDownloadArea : PlusDownloadItem
        {
            public PlusDownloadArea(OnlineID id,
                                     PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                     PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                     PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                     PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        internal class PlusDownloadConstants : PlusDownloadItem
        {
            public PlusDownloadConstants(OnlineID id,
                                          PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                          PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                          PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                          PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        internal class PlusDownloadPlcAdditionalItems : PlusDownloadItem
        {
            public PlusDownloadPlcAdditionalItems(OnlineID id,
                                                   PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                                   PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                                   PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                                   PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        internal class PlusDownloadDocument : PlusDownloadItem
        {
            public PlusDownloadDocument(OnlineID id,
                                         PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                         PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                         PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                         PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        internal class PlusDownloadTagTable : PlusDownloadItem
        {
            public PlusDownloadTagTable(OnlineID id,
                                         PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                         PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                         PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                         PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        internal class PlusDownloadProgramUnit : PlusDownloadItem
        {
            public PlusDownloadProgramUnit(OnlineID id,
                                            PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                            PlusDownloadCompareDescription compareDesc = PlusDownloadCompareDescription.None,
                                            PlusDownloadSyncDescription syncDesc = PlusDownloadSyncDescription.NoSync,
                                            PlusDownloadAction action = PlusDownloadAction.Unknown)
                : base(id, compareState, compareDesc, syncDesc, action)
            {
            }
        }

        #region IPlusDownloadDescription Members

        /// <summary>
        /// The Reset value of this command also makes IsSwUp2Date false, whatever the item actions
        /// are.
        /// </summary>
        public PlusDownloadCommand Command
        {
            get { return this.m_DownloadCommand; }
            set { this.m_DownloadCommand = value; }
        }

        IEnumerable<IPlusDownloadItem> IPlusDownloadDescription.LoadItems
        {
            // Returns the live value collection of the dictionary, so items added later show up,
            // and changing the dictionary while a caller enumerates it throws
            // InvalidOperationException.
            get { return this.DownloadItems.Values; }
        }

        bool IPlusDownloadDescription.DownloadInStopRequired
        {
            get
            {
                // Reads the same internal field that assembly code may set directly.
                return this.m_DownloadInStopRequired;
            }
            set
            {
                this.m_DownloadInStopRequired = value;
            }
        }
        

        public OpcUaServerRestartModes OpcUaServerRestartMode
        {
            get;
            set;
        }

        public bool OfflineDataWasNotAdaptedBecauseOfUndoBehaviour
        {
            get;
            set;
        }

       

        public Automation.OMSPlus.Managed.Rid InitialServerSessionRid
        {
            get;
            set;
        }

        public Load.DOL.Online.Plus.Download.IDataBlockValueHandlingSettings DataBlockValueHandlingSettings { get; }

        /// <summary>
        /// With no offline model this returns null rather than throwing. Otherwise the lookup goes
        /// to the offline model.
        /// </summary>
        ICoreObject IPlusDownloadDescription.GetOfflineItem(OnlineID id)
        {
            if (this.m_OfflineModel == null)
                return null;

            return this.m_OfflineModel.GetOfflineObject(id);
        }

        IPlusDownloadItem IPlusDownloadDescription.GetItem(OnlineID id)
        {
            IPlusDownloadItem item;
            // TryGetValue leaves item null when the ID is unknown, so a missing ID gives null. A
            // null ID makes Dictionary throw ArgumentNullException.
            this.DownloadItems.TryGetValue(id, out item);
            return item;
        }

        IEnumerable<IPlusDownloadItem> IPlusDownloadDescription.GetItems(PlusDownloadAction specificAction)
        {
            // Where runs lazily, so the filter is applied at enumeration time against the
            // dictionary as it is then, not as it was at this call.
            var result = this.DownloadItems.Values.Where(items => items.Action == specificAction);
            return result;
        }

        IEnumerable<IPlusDownloadItem> IPlusDownloadDescription.GetItems(PlusDownloadCompareState specificCompareState)
        {
            // Filters lazily like the action overload, here by compare state.
            var result = this.DownloadItems.Values.Where(items => items.CompareState == specificCompareState);
            return result;
        }

        IEnumerable<IPlusDownloadItem> IPlusDownloadDescription.GetItems(PlusDownloadCompareDescription specificCompareDescription)
        {
            // Filters lazily by compare description.
            var result = this.DownloadItems.Values.Where(items => items.CompareDescription == specificCompareDescription);
            return result;
        }

        IEnumerable<IPlusDownloadItem> IPlusDownloadDescription.GetItems(PlusDownloadSyncDescription specificSyncDescription)
        {
            // Filters lazily by sync description.
            var result = this.DownloadItems.Values.Where(items => items.SyncDescription == specificSyncDescription);
            return result;
        }

        /// <summary>
        /// Adds an item of this class's own type with the given states; an ID that is already described is left as it is
        /// and gives false.
        /// </summary>
        bool IPlusDownloadDescription.AddItem(OnlineID id,
                                              PlusDownloadAction action,
                                              PlusDownloadCompareState compareState,
                                              PlusDownloadCompareDescription compareDescription,
                                              PlusDownloadSyncDescription syncDescription)
        {
            // A null ID gives false here instead of reaching Dictionary.Add, which would throw. A
            // duplicate is refused before Add, which would also throw.
            if (id == null || this.DownloadItems.ContainsKey(id))
                return false;

            // Always stores the base PlusDownloadItem, never one of the kind-specific subclasses.
            this.DownloadItems.Add(id, new PlusDownloadItem(id, compareState, compareDescription, syncDescription, action));
            return true;
        }

        bool IPlusDownloadDescription.ChangeItem(OnlineID id,
                                                 PlusDownloadAction action = PlusDownloadAction.Unknown,
                                                 PlusDownloadCompareState compareState = PlusDownloadCompareState.Unchecked,
                                                 PlusDownloadCompareDescription compareDescription = PlusDownloadCompareDescription.None,
                                                 PlusDownloadSyncDescription syncDescription = PlusDownloadSyncDescription.NoSync)
        {
            IPlusDownloadItem item = null;
            // Unlike AddItem, there is no null check on the ID here, so a null ID makes
            // TryGetValue throw ArgumentNullException.
            this.DownloadItems.TryGetValue(id, out item);
            // Unknown IDs and items of any other IPlusDownloadItem implementation give false and
            // nothing changes. Instances of the nested subclasses pass, because they derive from
            // PlusDownloadItem.
            if (item == null || !(item is PlusDownloadItem))
                return false;

            ((PlusDownloadItem)item).m_Action = action;
            ((PlusDownloadItem)item).m_CompareState = compareState;
            ((PlusDownloadItem)item).m_CompareDescription = compareDescription;
            ((PlusDownloadItem)item).m_SyncDescription = syncDescription;

            // All four states have been overwritten, so a caller that wants to change only one
            // must pass the current values of the others.
            return true;
        }

        #endregion


        public void Dispose()
        {
            // The flag is set first, so any OfflineModel assignment during or after disposal
            // throws.
            m_Disposed = true;

            // The creation strategy is disposed and cleared before the online model.
            CreateOnlineModelStrategy?.Dispose();
            CreateOnlineModelStrategy = null;
            
            // This uses the field directly rather than the setter, and clearing it here prevents a
            // second Dispose call from disposing the model again.
            m_OnlineModel?.Dispose();
            m_OnlineModel = null;

            // Unregistration needs both the factory and the service. If either one is missing, the
            // cookie and the service reference stay as they are.
            if (MddServiceFactory != null && MddService != null)
            {
                MddServiceFactory.UnRegisterSpecificMDDServiceInstance(MddServiceCookie);
                MddServiceCookie = 0;
                MddService = null;
            }

            // Only the reference to the comparer is dropped. It is not disposed here.
            m_configuredTypesComparer = null;
            // The offline model is disposed last, and clearing the field stops a second Dispose
            // call from disposing it again.
            m_OfflineModel?.Dispose();            
            m_OfflineModel = null;
            GC.SuppressFinalize(this);
        }

    }
}

/*
 * AsyncDataDto carries a program info, overall signature and password, which can be read only
 * while HasValidData holds. FailsafeBlockCollector builds a map of a target's fail-safe blocks
 * from its code-block folder. It then keeps that map current through a block-created listener and
 * a deleted event on each block, and calls back when a deletion leaves the map empty.
 * FailsafeIntentMarker watches a program folder for new links and sets HasFailsafeIntent on
 * organization blocks that reference fail-safe FB or FC idents. FailsafeOnlineBrowsableCollection
 * wires the two to an online target, adds at most one fail-safe info element for a life-list or
 * card-reader target, and removes it again, deleting the SDB99 specific block, when the last
 * tracked block goes away.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.DataTypes;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.FHwcn.IxrorioNeo;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Object.Common;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockAccess;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Flx.IxrorioNeo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    /// <summary>
    /// Every data getter throws InvalidOperationException while HasValidData is false. The
    /// constructor still stores all arguments, so callers must check HasValidData before reading.
    /// </summary>
    public class AsyncDataDto : IAsyncDataDto
    {
        private readonly IFailsafeProgramInfo m_FailsafeProgramInfo;
        private readonly uint m_OverallSiganture;
        private readonly IPassword m_Password;

        public AsyncDataDto(bool hasValidData, IFailsafeProgramInfo failsafeProgramInfo, uint overallSiganture, IPassword password)
        {
            HasValidData = hasValidData;
            m_FailsafeProgramInfo = failsafeProgramInfo;
            m_OverallSiganture = overallSiganture;
            m_Password = password;
        }

        public bool HasValidData { get; private set; }

        public IFailsafeProgramInfo ProgramInfo
        {
            get
            {
                if (!HasValidData)
                {
                    throw new InvalidOperationException("Ask HasValidData before getting data.");
                }

                return m_FailsafeProgramInfo;
            }
        }

        public uint OverallSignature
        {
            get
            {
                if (!HasValidData)
                {
                    throw new InvalidOperationException("Ask HasValidData before getting data.");
                }

                return m_OverallSiganture;
            }
        }

        public IPassword Password
        {
            get
            {
                if (!HasValidData)
                {
                    throw new InvalidOperationException("Ask HasValidData before getting data.");
                }

                return m_Password;
            }
        }
    }

    /// <summary>
    /// Lifetime follows construction and disposal. The constructor fills m_Blocks and subscribes to
    /// the listener, Dispose removes every subscription, and the two delegates report block
    /// creation and the emptying of the map to the owner.
    /// </summary>
    internal class FailsafeBlockCollector : IDisposable
    {
        internal delegate void FailsafeBlockCreated(ICoreObject failsafeBlock);
        internal delegate void LastFBlockOnMmcDeleted(ICoreObject target);

        /// <summary>
        /// Invoked with m_Parent whenever a deletion leaves m_Blocks with no entries.
        /// </summary>
        private readonly LastFBlockOnMmcDeleted m_LastFBlockDeleted;
        private readonly FailsafeBlockCreated m_FailsafeBlockCreated;

        private Siemens.Welrator.Safety.Interfaces.IClassifier m_Classifier;
        private readonly ICoreObject m_Parent;
        /// <summary>
        /// Maps block ids to their business-logic blocks. Each id entered through AddToList gets
        /// exactly one deleted-event subscription, because duplicates are skipped before
        /// subscribing.
        /// </summary>
        private Dictionary<ObjectId, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> m_Blocks;

        public IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

        /// <summary>
        /// Loaded through the DlcManager on first use and cached. The as cast leaves it null if the
        /// service has another type, and the lookup is repeated on every access while it stays
        /// null.
        /// </summary>
        private Siemens.Welrator.Safety.Interfaces.IClassifier Classifier
        {
            get
            {
                return m_Classifier ?? (m_Classifier = m_Parent.GetWorkingContext().DlcManager.Load(Dlcs.FailsafeClassifierService, true) as IClassifier);
            }
        }

        private IFOnlineDlc m_FOnlineDlc;
        private IFailsafeOnlineService m_FailsafeOnlineService;
        private IFailsafeBasicBlockLogic m_BlockHandler;
        private IFailsafeBlockListener m_FailsafeBlockListener;

        private IFailsafeBlockListener FailsafeBlockListener
        {
            get
            {
                return m_FailsafeBlockListener ?? (m_FailsafeBlockListener = m_Parent.GetWorkingContext().DlcManager.Load(Dlcs.FailsafeCompilerDescriptionExtensions, true) as IFailsafeBlockListener);
            }
        }

        /// <summary>
        /// Reads the complete online directory and returns true at the first block that
        /// BlockHandler classes as an F-block. A null or F-block-free list yields false. Both paths
        /// close the temporary connections first, while a connection exception returns false
        /// straight from the catch.
        /// </summary>
        public bool IsFBlockOnMmc
        {
            get
            {
                try
                {
                    IEnumerable<IFOnlineBlock> onlineBlocks = FailsafeOnlineService.GetCompleteDirectoryInformation(AttributesFilter.Everything, false, true);
                    if (onlineBlocks != null)
                    {
                        foreach (IFOnlineBlock onlineBlock in onlineBlocks)
                        {
                            if (BlockHandler.IsFBlock(onlineBlock))
                            {
                                FailsafeOnlineService.CloseTemporaryConnections();
                                return true;
                            }
                        }
                    }
                }
                catch (FOnlineConnectionException)
                {
                    return false;
                }

                FailsafeOnlineService.CloseTemporaryConnections();
                return false;
            }
        }

        /// <summary>
        /// The three properties chain lazily: FailsafeOnlineService needs FOnlineDlc, and all of
        /// them read m_Parent, so m_Parent must be set before any of them is touched.
        /// </summary>
        private IFOnlineDlc FOnlineDlc { get { return m_FOnlineDlc ?? (m_FOnlineDlc = m_Parent.GetWorkingContext().DlcManager.Load(Dlcs.FOnlineDlc) as IFOnlineDlc); } }
        private IFailsafeOnlineService FailsafeOnlineService { get { return m_FailsafeOnlineService ?? (m_FailsafeOnlineService = FOnlineDlc.GetOrCreateFailsafeOnlineService(m_Parent)); } }
        private IFailsafeBasicBlockLogic BlockHandler { get { return m_BlockHandler ?? (m_BlockHandler = m_Parent.GetWorkingContext().DlcManager.Load(Dlcs.BasicFBlockHandler) as IFailsafeBasicBlockLogic); } }

        /// <summary>
        /// All four arguments are required, and a null throws ArgumentNullException before any
        /// state is set. m_Parent and FailsafeObjectFactory are assigned first because
        /// InitializeBlocks and the lazy properties read them.
        /// </summary>
        public FailsafeBlockCollector(ICoreObject target, IFailsafeObjectFactory failsafeObjectFactory, LastFBlockOnMmcDeleted callbackLastFBlockDeleted, FailsafeBlockCreated callbackFailsafeBlockCreated)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }
            if (callbackLastFBlockDeleted == null)
            {
                throw new ArgumentNullException("callbackLastFBlockDeleted");
            }
            if (callbackFailsafeBlockCreated == null)
            {
                throw new ArgumentNullException("callbackFailsafeBlockCreated");
            }
            FailsafeObjectFactory = failsafeObjectFactory;
            m_Parent = target;
            InitializeBlocks();
            // Subscribed after the initial scan, so blocks found by the scan do not pass through
            // the creation callback. Dispose removes this handler.
            FailsafeBlockListener.FailsafeBlockCreated += OnFailsafeBlockCreated;
            m_LastFBlockDeleted = callbackLastFBlockDeleted;
            m_FailsafeBlockCreated = callbackFailsafeBlockCreated;
        }

        /// <summary>
        /// Implemented explicitly, so callers must cast to IDisposable to dispose, as
        /// FailsafeOnlineBrowsableCollection does.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Starts from an empty map and scans the folder the folder service assigns to code blocks
        /// under m_Parent. Without the folder service the map stays empty.
        /// </summary>
        private void InitializeBlocks()
        {
            m_Blocks = new Dictionary<ObjectId, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock>();
            IFolderService folderService = m_Parent.GetWorkingContext().DlcManager.Load("Siemens.Automation.DomainServices.FolderService") as IFolderService;
            if (folderService != null)
            {
                ICoreObject programFolder = folderService.GetAppropriateFolder(m_Parent, m_Parent.Context.Meta.GetObjectType(CodeBlockData.TypeId), false);
                AddAllBlocks(programFolder);
            }
        }

        /// <summary>
        /// Works recursively with AddBlock, which calls back here for each subfolder. A null
        /// folder, or one the factory cannot wrap, adds nothing.
        /// </summary>
        private void AddAllBlocks(ICoreObject progFolder)
        {
            if (progFolder == null)
            {
                return;
            }
            IFObject block;
            if (FailsafeObjectFactory.TryCreate(progFolder, out block))
            {
                foreach (var element in ((IRelatedFObjects)block).GetAggregatedElements<IFObject>(false))
                {
                    AddBlock(element);
                }
            }
        }

        /// <summary>
        /// Ignores blocks whose target is not m_Parent. Otherwise it informs the owner first, then
        /// subscribes to the block's deletion, then stores it if a business-logic block exists and
        /// its id is new. This path skips the ExistFailsafeBlocks check that AddToList makes.
        /// </summary>
        private void OnFailsafeBlockCreated(object sender, BlockListenerEventArgs args)
        {
            ICoreObject failsafeBlock = args.IIECPLObject.CoreObject;
            if (failsafeBlock.GetTarget().Id != m_Parent.Id)
            {
                return;
            }

            if (m_FailsafeBlockCreated != null)
            {
                m_FailsafeBlockCreated(failsafeBlock);
            }

            ((ICoreObjectEvents)failsafeBlock).ObjectDeletedEvent += OnFailsafeBlockDeleted;
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block =
                (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(failsafeBlock);
            if (block != null && !m_Blocks.ContainsKey(failsafeBlock.Id))
            {
                m_Blocks.Add(failsafeBlock.Id, block);
            }
        }

        /// <summary>
        /// Unsubscribes and removes the id, which is a no-op if the id is absent. The empty-map
        /// callback fires whenever the count is zero afterwards; for example, with two tracked
        /// blocks it fires once, after the second deletion.
        /// </summary>
        private void OnFailsafeBlockDeleted(object sender, CoreObjectEventArgs args)
        {
            ICoreObject failsafeBlock = args.Object;
            ((ICoreObjectEvents)failsafeBlock).ObjectDeletedEvent -= OnFailsafeBlockDeleted;
            m_Blocks.Remove(failsafeBlock.Id);
            if (m_Blocks.Count == 0) /* last failsafe block deleted */
            {
                m_LastFBlockDeleted(m_Parent);
            }
        }

        /// <summary>
        /// Folders are descended into rather than stored. Other elements are stored only when they
        /// are not IECPL instruction proxies and the classifier rates them NotRelevant.
        /// </summary>
        private void AddBlock(IFObject element)
        {
            ICoreObject core = element.ExtractEncapsulatedCoreObject();
            if (element is IFolder)
            {
                AddAllBlocks(core);
                return;
            }

            if ((IsIecplLibaryBlock(core.GetObjectType()) == false) && (Classifier.IsInDomain(core) == ClassifierResult.NotRelevant))
            {
                AddToList(core);
            }
        }

        /// <summary>
        /// A null type counts as not a library block.
        /// </summary>
        private bool IsIecplLibaryBlock(IObjectTypeInfo type)
        {
            return type != null && type.Id == IECPLInstructionProxyData.TypeId;
        }

        /// <summary>
        /// Skips cores without a business-logic block or without the ExistFailsafeBlocks attribute.
        /// The key check keeps a second call for the same id from subscribing the deleted handler
        /// twice.
        /// </summary>
        private void AddToList(ICoreObject core)
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(core) as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
            if (block == null)
            {
                return;
            }
            // don't add block, if it has no failsafe attribute. 
            if ((block.GetBlockAttribute(BlockAttribute.ExistFailsafeBlocks) == false))
            {
                return;
            }

            if (m_Blocks.ContainsKey(core.Id) == false)
            {
                ((ICoreObjectEvents)core).ObjectDeletedEvent += OnFailsafeBlockDeleted;
                m_Blocks.Add(core.Id, block);
            }
        }

        /// <summary>
        /// With disposing false nothing happens. The map itself is kept, and only the listener and
        /// per-block deletion subscriptions are removed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                FailsafeBlockListener.FailsafeBlockCreated -= OnFailsafeBlockCreated;
                foreach (KeyValuePair<ObjectId, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> pair in m_Blocks)
                {
                    ((ICoreObjectEvents)pair.Value.CoreObject).ObjectDeletedEvent -= OnFailsafeBlockDeleted;
                }
            }
        }
    }

    internal partial class FailsafeIntentMarker : IDisposable
    {
        /// <summary>
        /// May be null. Then the as casts yield null, and no link event is ever subscribed or
        /// unsubscribed.
        /// </summary>
        private readonly ICoreObject m_ProgramFolder;
        /// <summary>
        /// Ids of organization blocks already examined, so each is regenerated and searched at most
        /// once per marker. An id stays here even when regeneration fails or no fail-safe ident is
        /// found.
        /// </summary>
        private List<ObjectId> m_OBCache;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Only the factory is checked for null. The link subscription is made at once and lasts
        /// until Dispose.
        /// </summary>
        public FailsafeIntentMarker(IFailsafeObjectFactory failsafeObjectFactory, ICoreObject programFolder)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_OBCache = new List<ObjectId>();
            m_ProgramFolder = programFolder;
            RegisterBlockCreatedEvent();
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void RegisterBlockCreatedEvent()
        {
            ICoreObjectEvents evt = m_ProgramFolder as ICoreObjectEvents;
            if (evt != null)
            {
                evt.LinkCreatedEvent += OnBlockCreated;
            }
        }

        private void UnregisterBlockCreatedEvent()
        {
            ICoreObjectEvents evt = m_ProgramFolder as ICoreObjectEvents;
            if (evt != null)
            {
                evt.LinkCreatedEvent -= OnBlockCreated;
            }
        }

        /// <summary>A link created in the program folder: the block it leads to is checked for fail-safe intent.</summary>
        private void OnBlockCreated(object sender, CoreObjectEventArgs args)
        {
            LinkCreatedEventArgs linkArgs = args as LinkCreatedEventArgs;
            // Other event-argument types, or a link without an added object, are ignored.
            if (linkArgs != null && linkArgs.AddedObject != null)
            {
                UpdateHasFailsafeIntentAttribute(linkArgs.AddedObject);
            }
        }

        /// <summary>
        /// Acts only on OB blocks that the factory can wrap, that do not yet have fail-safe intent
        /// and that are not in the cache. It searches FB idents, then FC idents, for any marked
        /// FailSafe, and sets HasFailsafeIntent to true on the first hit. The flag is never cleared
        /// here.
        /// </summary>
        private void UpdateHasFailsafeIntentAttribute(ICoreObject blockCore)
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(blockCore) as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
            IFObject fObject;
            if (block != null && block.Blocktype == BlockClass.OB &&
                m_FailsafeObjectFactory.TryCreate(blockCore, out fObject))
            {
                if (!fObject.HasFailsafeIntent && !m_OBCache.Contains(blockCore.Id))
                {
                    m_OBCache.Add(blockCore.Id);
                    bool hasFbl = false;
                    IOnlineBlock onlineBlock = block as IOnlineBlock;
                    if (onlineBlock != null)
                    {
                        try
                        {
                            // Any exception ends the update with the flag unchanged. The id was
                            // cached just before, so the block is not retried.
                            onlineBlock.Regenerate();
                        }
                        catch
                        {
                            return;
                        }
                    }
                    // The silent registration is disposed by the using block once both searches
                    // finish.
                    using (block.IdentManager.Register(IdentManagerRegisterMode.Silent))
                    {
                        foreach (IIdent ident in block.IdentManager.GetIdentsByType(typeof(IFBBlock), true, IdentManagerConstants.DefaultIdentSearchMode))
                        {
                            if (ident.FailSafe)
                            {
                                hasFbl = true;
                                break;
                            }
                        }
                        // The FC search runs only when no fail-safe FB ident was found.
                        if (!hasFbl)
                        {
                            foreach (IIdent ident in block.IdentManager.GetIdentsByType(typeof(IFCBlock), true, IdentManagerConstants.DefaultIdentSearchMode))
                            {
                                if (ident.FailSafe)
                                {
                                    hasFbl = true;
                                    break;
                                }
                            }
                        }
                        if (hasFbl)
                        {
                            fObject.HasFailsafeIntent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes and drops the cache. With disposing false nothing is released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterBlockCreatedEvent();
                m_OBCache.Clear();
                m_OBCache = null;
            }
        }
    }

    /// <summary>
    /// Holds at most one fail-safe info element for its online parent, because every path adds only
    /// while Count is zero. Element creation happens in the constructor and in the collector's
    /// creation callback, and removal in its last-deleted callback.
    /// </summary>
    internal class FailsafeOnlineBrowsableCollection : BrowsableCollection
    {
        private readonly ICoreObject m_Parent;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IOmsPlusNonVerifiedProvider m_OmsPlusNonVerifiedProvider;
        private readonly FailsafeBlockCollector m_BlockCollector;

        /// <summary>
        /// Created on demand by CreateFailsafeIntentMarker and null until then, so Dispose checks
        /// it.
        /// </summary>
        private FailsafeIntentMarker m_FailsafeIntentMarker;
        private IFolderService m_FolderService;
        private IClassifier m_Classifier;

        private IFolderService FolderService { get { return m_FolderService ?? (m_FolderService = m_Parent.GetWorkingContext().DlcManager.Load("Siemens.Automation.DomainServices.FolderService", true) as IFolderService); } }
        /// <summary>
        /// Loaded without the second argument that the other Load calls pass, and cached once
        /// non-null.
        /// </summary>
        private IClassifier Classifier { get { return m_Classifier ?? (m_Classifier = m_Parent.GetWorkingContext().DlcManager.Load(Dlcs.FailsafeClassifierService) as IClassifier); } }

        /// <summary>
        /// No arguments are checked here; a null parent or factory throws from the
        /// FailsafeBlockCollector constructor. The collector must exist before
        /// CreateFailsafeInfoElement, whose card-reader branch reads IsFBlockOnMmc.
        /// </summary>
        public FailsafeOnlineBrowsableCollection(ICoreObject parent, IFailsafeObjectFactory failsafeObjectFactory, IOmsPlusNonVerifiedProvider omsPlusNonVerifiedProvider)
        {
            m_Parent = parent;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_OmsPlusNonVerifiedProvider = omsPlusNonVerifiedProvider;
            m_BlockCollector = new FailsafeBlockCollector(m_Parent, failsafeObjectFactory, OnLastFailsafeBlockOnMmcDeleted, OnFailsafeBlockCreated);
            CreateFailsafeInfoElement();
        }

        /// <summary>
        /// Disposes the collector, then the marker if one was created. The base disposal runs in
        /// the finally block, so it happens even if either of those throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    ((IDisposable)m_BlockCollector).Dispose();
                    if (m_FailsafeIntentMarker != null)
                    {
                        ((IDisposable)m_FailsafeIntentMarker).Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The life-list branch needs the failsafe-info relation, an S7 online controller target
        /// and life-list scope. The card-reader branch needs a card-reader slot, card-reader scope
        /// and an F-block on the card. Short-circuiting means the online directory query runs only
        /// when the first two card-reader conditions hold; otherwise no element is created.
        /// </summary>
        private void CreateFailsafeInfoElement()
        {
            if (ModelUtilities.HasRelation(m_Parent, FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo) &&
                m_Parent.IsTypeOf(typeof(S7ControllerOnlineTargetData)) &&
                IecplUtilitiesWrapper.GetInstance().IsScopeLifeList(m_Parent))
            {
                CreateSaeBrowsingObjectForLifeList();
            }
            else if (m_Parent.IsTypeOf(typeof(CardReaderSlotData)) && IecplUtilitiesWrapper.GetInstance().IsScopeCardReader(m_Parent) && m_BlockCollector.IsFBlockOnMmc)
            {
                CreateSaeBrowsingObjectForCardReader();
            }
        }

        /// <summary>
        /// Idempotent, so the life-list path, the card-reader path and repeated creation callbacks
        /// share one marker.
        /// </summary>
        private void CreateFailsafeIntentMarker()
        {
            if (m_FailsafeIntentMarker == null) /* For Collector - life list, card reader */
            {
                m_FailsafeIntentMarker = new FailsafeIntentMarker(m_FailsafeObjectFactory, GetProgramFolder());
            }
        }

        /// <summary>
        /// Runs inside a non-verified provider scope that is disposed on leaving. The marker is
        /// created before the CPU lookup, so it exists even when no CPU model is found. An existing
        /// FailsafeInfoCore is reused before an online info is created.
        /// </summary>
        private void CreateSaeBrowsingObjectForLifeList()
        {
            using (m_OmsPlusNonVerifiedProvider.GetOrCreateNonVerifiedProvider(m_Parent))
            {
                if (Classifier.IsInDomain(m_Parent) == ClassifierResult.NotRelevant)
                {
                    CreateFailsafeIntentMarker();
                    IFCpuModel cpuModel;
                    if (!TryGetProgrammableDeviceCpuModel(m_Parent, out cpuModel))
                    {
                        return;
                    }

                    ICoreObject failsafeInfo = cpuModel.FailsafeInfoCore ??
                                               OnlineFailsafeInfo.CreateInstance(m_Parent.Context, m_Parent);

                    if (failsafeInfo != null && Count == 0)
                    {
                        Add((IBrowsable)failsafeInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a delegate that finds the program folder again on each call, then reuses
        /// FailsafeInfoCore or creates a proxy under FailsafeInfoParent. When no CPU model is
        /// found, only the marker is created.
        /// </summary>
        private void CreateSaeBrowsingObjectForCardReader()
        {
            CreateFailsafeIntentMarker();
            IFCpuModel cpuModel;
            if (TryGetProgrammableDeviceCpuModel(m_Parent, out cpuModel))
            {
                cpuModel.FailsafeInfoParentUpdate = () => m_FailsafeObjectFactory.Create<IFolder>(GetProgramFolder()).ExtractEncapsulatedCoreObject();
                ICoreObject failsafeInfo = cpuModel.FailsafeInfoCore ??
                                           FailsafeInfoProxy.CreateInstance(m_Parent.Context, cpuModel.FailsafeInfoParent);
                if (failsafeInfo != null && Count == 0)
                {
                    Add((IBrowsable)failsafeInfo);
                }
            }
        }

        /// <summary>
        /// Asks for the folder that the folder service assigns to online code blocks, unlike the
        /// collector, which uses the offline code-block type. Without the folder service it returns
        /// null.
        /// </summary>
        private ICoreObject GetProgramFolder()
        {
            if (FolderService != null)
            {
                IObjectTypeInfo typeInfo = m_Parent.Context.Meta.GetObjectType(OnlineCodeBlockData.TypeId);
                return FolderService.GetAppropriateFolder(m_Parent, typeInfo, true);
            }
            return null;
        }

        /// <summary>
        /// The out value is null whenever the factory cannot wrap the target, and the method
        /// returns true only with a non-null CPU model.
        /// </summary>
        private bool TryGetProgrammableDeviceCpuModel(ICoreObject onlineControllerTarget, out IFCpuModel cpuModel)
        {
            cpuModel = null;
            IProgrammableDevice programmableDevice;
            if (m_FailsafeObjectFactory.TryCreate(onlineControllerTarget, out programmableDevice))
            {
                cpuModel = programmableDevice.CpuModel;
            }

            return cpuModel != null;
        }

        /// <summary>
        /// Callback from the collector. It builds the card-reader element only for blocks on this
        /// parent in card-reader scope, and only while the collection is empty, so repeated
        /// creations add nothing.
        /// </summary>
        private void OnFailsafeBlockCreated(ICoreObject failsafeBlock)
        {
            ICoreObject target = failsafeBlock.GetTarget();
            if (target != null
                && IecplUtilitiesWrapper.GetInstance().IsScopeCardReader(m_Parent)
                && m_Parent.Id == target.Id && Count == 0)
            {
                CreateSaeBrowsingObjectForCardReader();
            }
        }

        /// <summary>
        /// Acts only for a live, undisposed card-reader slot that is this parent. The info core is
        /// deleted only if it was actually removed from the collection. The SDB99 step runs even
        /// when the program folder or CPU model is missing.
        /// </summary>
        private void OnLastFailsafeBlockOnMmcDeleted(ICoreObject controllerTarget)
        {
            if (!IsDisposed && !m_Parent.IsDeleted && m_Parent.Id == controllerTarget.Id &&
                controllerTarget.GetObjectType().IsTypeOf(typeof(CardReaderSlotData)))
            {
                ICoreObject programfolder = GetProgramFolder();
                if (programfolder != null)
                {
                    IFCpuModel cpuModel;
                    if (TryGetProgrammableDeviceCpuModel(controllerTarget, out cpuModel))
                    {
                        ICoreObject failSafeInfoCore = cpuModel.FailsafeInfoCore;
                        if (failSafeInfoCore != null && Remove((IBrowsable)failSafeInfoCore))
                        {
                            failSafeInfoCore.Delete();
                        }
                    }
                }

                IFailsafeOnlineService fos = GetFailsafeOnlineService();
                if (fos != null)
                {
                    IFOnlineBlock sdb99 = null;
                    try
                    {
                        // A connection failure leaves sdb99 null, so only the connection cleanup
                        // below runs.
                        sdb99 = fos.GetOnlineSdb99();
                    }
                    catch (FOnlineConnectionException)
                    {
                    }

                    var onlineService = GetFailsafeOnlineService();
                    // Temporary connections are closed before the specific block is deleted.
                    onlineService.CloseTemporaryConnections();

                    if (sdb99 != null && sdb99.IsSpecificBlockExisting)
                    {
                        sdb99.DeleteSpecificBlockIfAvailable();
                    }
                }
            }
        }

        /// <summary>
        /// Loads FOnlineDlc on every call. The direct cast throws InvalidCastException if the
        /// loaded object has another type, and a null load fails on the next line.
        /// </summary>
        private IFailsafeOnlineService GetFailsafeOnlineService()
        {
            IFOnlineDlc fON = (IFOnlineDlc)m_Parent.GetWorkingContext().DlcManager.Load(Dlcs.FOnlineDlc);
            return fON.GetOrCreateFailsafeOnlineService(m_Parent);
        }
    }
}

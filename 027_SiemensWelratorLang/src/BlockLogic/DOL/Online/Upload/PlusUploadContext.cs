/*
 * Holds the services shared during one upload and works out which offline objects must be deleted
 * before the uploaded online objects replace them. GetOfflineEsObjectsToDelete chooses a strategy
 * from UploadAction. A complete software upload takes every object of six types linked to the
 * target. A unit upload takes the offline counterparts of the loaded objects plus every code
 * element of the affected units. Any other action takes only the counterparts of the loaded
 * blocks. Unit and single-block uploads share GetUploadRelevantOfflineBlock, which finds the
 * offline block by its mapping or by its name. CreatePlusLoadContext builds a separate load
 * context for the download side, and Dispose releases the OMS access and clears the service
 * references.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.Load.DACInternal;
using Siemens.Welrator.Lang.Load.UILInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    /// <summary>
    ///     The class is not reusable!
    /// </summary>
    internal class PlusUploadContext : IPlusUploadContext, System.IDisposable
    {
        #region Fields

        /// <summary>
        /// Resolves unit services (code element, unit, unit manager) and common services such as
        /// ISplOnlineService for the objects handled here.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        #endregion

        #region Properties

        /// <inheritdoc />
        public IRidService RidService { get; set; }

        /// <summary />
        public IPlusUploadOmsFacade OmsAccess { get; set; }

        /// <summary>
        ///     Gets or sets the error reporter.
        /// </summary>
        /// <value>
        ///     The error reporter.
        /// </value>
        public IPlusUploadErrorReporter ErrorReporter { get; set; }

        /// <summary>
        ///     Gets or sets the MDD service.
        /// </summary>
        /// <value>
        ///     The MDD service.
        /// </value>
        public IMDDService MddService { get; set; }

        /// <summary>
        /// Gets the online documents to load.
        /// </summary>
        public List<ICoreObject> OnlineDocumentsToLoad { get; } = new List<ICoreObject>();

        /// <summary>
        ///     IxsaLor-specific upload actions
        /// </summary>
        public PlusBlockConsistencyService.UploadActionEnum UploadAction { get; set; }

        #endregion

        public PlusUploadContext(ICoreExtensionFacade coreExtensionFacade)
        {
            m_CoreExtensionFacade = coreExtensionFacade;
        }

        /// <summary>
        /// Disposes the OMS access and sets it, the MDD service and the RID service to null, so any
        /// use of these properties after Dispose sees null.
        /// </summary>
        public void Dispose()
        {
            OmsAccess?.Dispose();
            OmsAccess = null;
            MddService = null;
            RidService = null;
        }

        /// <summary>
        /// SwComplete and Unit are the only values with their own strategy. Every other
        /// UploadAction value uses the single-block path, which ignores nothing but also deletes
        /// only the matched blocks.
        /// </summary>
        public List<ICoreObject> GetOfflineEsObjectsToDelete(ICoreObject offlineTarget, IList<ICoreObject> onlineEsObjectsToLoad, IBlockService blockService)
        {
            List<ICoreObject> offlineObjectsToDelete;
            if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
            {
                offlineObjectsToDelete = GetOfflineEsObjectsToDeleteForCompleteSwUpload(offlineTarget);
            }
            else if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.Unit)
            {
                offlineObjectsToDelete = GetOfflineObjectsToDeleteForUnitUpload(offlineTarget, onlineEsObjectsToLoad, blockService);
            }
            else
            {
                offlineObjectsToDelete = GetOfflineObjectsToDeleteForSingleBlockUpload(offlineTarget, onlineEsObjectsToLoad, blockService);
            }
            return offlineObjectsToDelete;
        }

        /// <summary>
        /// A HashSet is used because a block can be found both through its own offline counterpart
        /// and again as a code element of its unit. It is then added only once. The returned list
        /// follows the set's order, not the input order.
        /// </summary>
        private List<ICoreObject> GetOfflineObjectsToDeleteForUnitUpload(ICoreObject offlineTarget, IList<ICoreObject> onlineEsObjectsToLoad, IBlockService blockService)
        {
            HashSet<ICoreObject> offlineObjectsToDelete = new HashSet<ICoreObject>();
            HashSet<string> unitNames = new HashSet<string>();

            foreach (ICoreObject onlineCoreObject in onlineEsObjectsToLoad)
            {
                ISplSwUnitCodeElement onlineCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineCoreObject);
                // A code element adds its unit's name and its own offline block. An object that is
                // itself a unit adds only its name. Any other object throws, so nothing is
                // returned for the whole call.
                if (onlineCodeElement != null)
                {
                    unitNames.Add(onlineCodeElement.Unit.Name);
                    AddOfflineEsObjectOfOnlineObjectToSet(offlineTarget, onlineCoreObject, blockService, offlineObjectsToDelete);
                }
                else
                {
                    ISplSwUnit onlineUnit = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(onlineCoreObject);
                    if (onlineUnit != null)
                    {
                        unitNames.Add(onlineUnit.Name);
                    }
                    else
                    {
                        throw new System.ArgumentException("ICoreObject is neither a ISplSwUnitCodeElement nor a ISplSwUnit!");
                    }
                }
            }

            // Runs after the loop so that the set of unit names is complete. Each unit's offline
            // code elements are then added once, even if several loaded objects belong to the same
            // unit.
            AddCodeElementsFromOfflineUnitToSet(offlineTarget, unitNames, offlineObjectsToDelete);

            return offlineObjectsToDelete.ToList();
        }

        private void AddOfflineEsObjectOfOnlineObjectToSet(ICoreObject offlineTarget, ICoreObject onlineEsObject, IBlockService blockService, ISet<ICoreObject> offlineEsObjectSet)
        {
            ICoreObject offlineCoreObject = GetUploadRelevantOfflineBlock(offlineTarget, onlineEsObject, blockService);
            if(offlineCoreObject != null)
            {
                offlineEsObjectSet.Add(offlineCoreObject);
            }
        }

        private void AddCodeElementsFromOfflineUnitToSet(ICoreObject offlineTarget, IEnumerable<string> unitNames, ISet<ICoreObject> offlineEsObjectSet)
        {
            // The unit manager is used without a null check. Unit names that have no offline unit
            // are skipped without error.
            ISplSwUnitManager unitManager = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(offlineTarget);
            foreach (string unitName in unitNames)
            {
                ISplSwUnit offlineUnit = unitManager.FindUnit(unitName);
                if (offlineUnit != null)
                {
                    foreach (ISplSwUnitCodeElement offlineCodeElement in offlineUnit.GetCodeElements())
                    {
                        offlineEsObjectSet.Add(offlineCodeElement.CoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// Collects objects of six types in a fixed order. Code blocks, data blocks and user types
        /// may also bring in online objects, as described in AddObjectsToDelete.
        /// </summary>
        private List<ICoreObject> GetOfflineEsObjectsToDeleteForCompleteSwUpload(ICoreObject offlineTarget)
        {
            var offlineObjectsToDelete = new List<ICoreObject>();
            AddObjectsToDelete(offlineObjectsToDelete, CodeBlockData.FullName, offlineTarget);
            AddObjectsToDelete(offlineObjectsToDelete, DataBlockData.FullName, offlineTarget);
            AddObjectsToDelete(offlineObjectsToDelete, EAMTZTagData.FullName, offlineTarget);
            AddObjectsToDelete(offlineObjectsToDelete, UserTypeData.FullName, offlineTarget);
            AddObjectsToDelete(offlineObjectsToDelete, SystemDatatypeData.FullName, offlineTarget);
            AddObjectsToDelete(offlineObjectsToDelete, FunctionBlockTemplateData.FullName, offlineTarget);
            return offlineObjectsToDelete;
        }

        /// <summary>
        /// The query follows the target's SWObjectsBelongingToMe link, includes derived types, and
        /// disposes the collection when the method ends.
        /// </summary>
        private void AddObjectsToDelete(List<ICoreObject> offlineEsObjectsToDelete, string objectType, ICoreObject offlineTarget)
        {
            IObjectTypeInfo[] typesToDelete = { offlineTarget.Context.Meta.GetObjectType(objectType) };
            using (ICoreObjectCollection offlineObjects = offlineTarget.GetLinkedObjects(ControllerTargetData.SWObjectsBelongingToMe, typesToDelete, GetLinkedObjectsFlags.IncludeDerivedTypes))
            {
                // For these three types, the non-null linked objects are added as they are, and a
                // null collection adds nothing. For the other three types, an object's online
                // counterpart is also added when its compare state marks it as erroneous or
                // unavailable.
                if (objectType == EAMTZTagData.FullName || objectType == SystemDatatypeData.FullName || objectType == FunctionBlockTemplateData.FullName)
                {
                    if (offlineObjects != null)
                    {
                        offlineEsObjectsToDelete.AddRange(offlineObjects.Cast<ICoreObject>().Where(offlineObject => offlineObject != null));
                    }
                }
                else
                {
                    ISplOnlineService onlineService = m_CoreExtensionFacade.GetCommonService<ISplOnlineService>(offlineTarget);
                    foreach (ICoreObject offlineObject in offlineObjects.Cast<ICoreObject>().Where(offlineObject => offlineObject != null))
                    {
                        offlineEsObjectsToDelete.Add(offlineObject);
                        var onlineObject = onlineService.FindOnlineObject(offlineObject);
                        var attributes = onlineObject?.GetAttributeSet<IOnlineObjectData>();
                        if (attributes != null)
                        {
                            // For example, a code block whose online object has OwnCompareState
                            // NotAvailable adds two entries, the offline block and that online
                            // object. A block whose online object is in any other state adds only
                            // the offline block.
                            if (attributes.OwnCompareState == OnlineCompareState.CompareError || attributes.OwnCompareState == OnlineCompareState.NotAvailable)
                            {
                                offlineEsObjectsToDelete.Add(onlineObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the input order and does no de-duplication. Online objects without a relevant
        /// offline block add nothing.
        /// </summary>
        private List<ICoreObject> GetOfflineObjectsToDeleteForSingleBlockUpload(ICoreObject offlineTarget, IList<ICoreObject> onlineEsObjectsToLoad, IBlockService blockService)
        {
            var offlineEsObjectsToDelete = new List<ICoreObject>();
            foreach (var onlineEsObject in onlineEsObjectsToLoad)
            {
                var blockLookup = GetUploadRelevantOfflineBlock(offlineTarget, onlineEsObject, blockService);
                if (blockLookup != null)
                {
                    offlineEsObjectsToDelete.Add(blockLookup);
                }
            }
            return offlineEsObjectsToDelete;
        }

        /// <summary>
        /// First asks the online service for the mapped offline object. If there is none, it
        /// searches the offline target by name with an undefined block class, and returns null if
        /// that also fails. It then returns null when the online block is GRAPH but the offline one
        /// is not GRAPH or has no source data. For example, online GRAPH with offline LAD gives
        /// null, while both GRAPH, or online LAD with offline GRAPH, returns the offline block.
        /// </summary>
        public ICoreObject GetUploadRelevantOfflineBlock(ICoreObject offlineTarget, ICoreObject onlineEsObject, IBlockService blockService)
        {
            ICoreObject offlineBlock = m_CoreExtensionFacade.GetCommonService<ISplOnlineService>(onlineEsObject).FindOfflineObject(onlineEsObject);
            if (offlineBlock == null)
            {
                var attrset = onlineEsObject.GetAttributeSet<ICoreAttributes>();
                offlineBlock = blockService.FindBlockByName(offlineTarget, Types.DOLExternal.TypeSystem.BlockClass.Undefined, attrset.Name);
                if (offlineBlock == null)
                {
                    return null;
                }
            }
            var onlineBlock = onlineEsObject.TryGetAttributeSet<IGeneralBlockSourceData>();
            var offlineAttributes = offlineBlock.TryGetAttributeSet<IGeneralBlockSourceData>();
            if (offlineAttributes?.BlockLanguage != ProgrammingLanguage.GRAPH && onlineBlock != null && onlineBlock.BlockLanguage == ProgrammingLanguage.GRAPH)
            {
                return null;
            }
            return offlineBlock;
        }

        /// <summary>
        /// Wraps the connection in a decorator that uses the SW target resolver from the parent
        /// DLC's working context. It builds the context with the static facade instances, not the
        /// facade passed to this object's constructor, and attaches context data whose MDD service
        /// comes from the offline target.
        /// </summary>
        public IPlusLoadContext CreatePlusLoadContext(IDlc parentDlc, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
        {
            ISWTargetResolver swTargetResolver = parentDlc.WorkingContext.DlcResolver.Get<ISWTargetResolver>();
            ILoadConnectionDecorator connectionDecorator = new LoadConnectionDecorator(loadConnection, swTargetResolver);

            IPlusLoadContext localContext = new PlusLoadContext(parentDlc, command, messagePathFactory, loadMessageHeadline, connectionDecorator, domainServiceProcessState, loadData, null, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);
            PlusLoadContextData localContextData = new PlusLoadContextData(localContext);

            // The offline target is read through the decorator, so the decorator has to exist
            // before this point. LoadContextData is assigned only after MddService is set, so
            // callers receive fully set data.
            ITargetInfoContainer targetInfo = connectionDecorator.OfflineTarget.GetTargetInfo();
            localContextData.MddService = targetInfo.MDD;
            localContext.LoadContextData = localContextData;

            return localContext;
        }
    }
}

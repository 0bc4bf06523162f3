/*
 * Collects the program blocks of one controller target into a flat list of MakeServiceItem
 * objects, then works out, for any collected item, which other collected items it uses.
 * ExecuteQuery runs five block queries and passes each result to AddBlocks. AddBlocks fills the
 * list, an address index, a set of DB numbers, a separate name map for resource DBs and a
 * per-class counter. GetUsedObjects later resolves interface references, the base class and
 * type-operand idents against that list, records back-links in UsedBy and flags recursion against
 * the caller's parent path. Lookups only find items collected since the last Clear, so collection
 * must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
    #region SW-Object-Collection

    public class MakeServiceCollection
    {
        /// <summary>
        /// Type names passed to TryGetAllBlocksByType in CollectAllSdtsFbts; nameof keeps the
        /// strings tied to the data type names.
        /// </summary>
        private static readonly IList<string> s_TypeFilterSdtFbt =
            new String[] { nameof(SystemDatatypeData),
                        nameof(FunctionBlockTemplateData) };

        /// <summary>
        /// Filter for CollectAllBlocks, which uses the query variant that leaves out OBs, so OBs
        /// enter the list only through CollectAllObs.
        /// </summary>
        private static readonly IList<string> s_TypeFilterCollectBlocks =
            new String[] { nameof(CodeBlockData),
                        nameof(DataBlockData) };

        /// <summary>
        /// The ident query in GetUsedObjects is restricted to these types; the loop still checks
        /// each ident with an "as ITypeOperand" cast before using it.
        /// </summary>
        protected static readonly IList<System.Type> s_IdentTypeFilter = new[]
        {
            typeof(ITypeOperand)
        };

        /// <summary>
        /// Top-level items in collection order. Items without users are inserted at index 0 and
        /// items with users are appended. TryGetMakeServiceItem searches this list linearly by
        /// BlockId.
        /// </summary>
        private readonly List<MakeServiceItem> m_RootCollection = new List<MakeServiceItem>();
        /// <summary>
        /// Address index of the same items. Add, Insert, Remove and RearrangeItemWithNewAddress
        /// update it together with m_RootCollection, so both stay in step.
        /// </summary>
        private readonly BlockByAddressCollection m_BlockByAddressList = new BlockByAddressCollection();
        private readonly ICoreObject m_ControllerTarget;
        /// <summary>
        /// Numbers of the collected non-resource DBs. In GetUsedObjects, an operand that names a DB
        /// number from this set but has no block object sets RecompileAll on the using item.
        /// </summary>
        private readonly HashSet<int> m_Existing_Db_Numbers;
        /// <summary>
        /// Resource-language DBs, keyed by block name and kept out of m_RootCollection.
        /// Dictionary.Add throws on a second block with the same name, which aborts the running
        /// AddBlocks loop.
        /// </summary>
        private readonly IDictionary<string, ICoreObject> m_CpuDBs = new Dictionary<string, ICoreObject>();
        /// <summary>
        /// Per-class block counts. GetMakeServiceCounter hands out this same instance, and Clear
        /// resets it in place.
        /// </summary>
        private MakeServiceCounter m_MakeServiceCounter;
        internal readonly IIdentQueryService m_IdentQueryService;

        internal int Count { get { return m_RootCollection.Count; } }
        public ICoreObject ControllerTarget { get { return m_ControllerTarget; } }

        public IList<ICoreObject> DuplicateAddresses
        {
            get
            {
                // Each read builds a fresh copy of the address index and merges the resource DBs
                // into it. A resource DB whose name matches a block address is therefore reported,
                // while m_BlockByAddressList itself never holds resource DBs.
                var blockWithCpuDbs = new BlockByAddressCollection(m_BlockByAddressList);
                m_CpuDBs.ForEach(cpuDb => blockWithCpuDbs.Add(cpuDb.Key, cpuDb.Value));
                var duplicates = blockWithCpuDbs.GetDuplicates();
                return duplicates;
            }
        }

        protected HashSet<int> Existing_Db_Numbers { get { return m_Existing_Db_Numbers; } }

        public MakeServiceCollection(ICoreObject controllerTarget)
        {
            // Validation runs before any field is assigned, so an invalid target leaves no
            // half-built object.
            IsValidControllTarget(controllerTarget);

            m_ControllerTarget = controllerTarget;
            m_IdentQueryService = new IdentQueryServiceProvider(controllerTarget);
            m_Existing_Db_Numbers = new HashSet<int>();
            m_MakeServiceCounter = new MakeServiceCounter();
        }

        /// <summary>
        /// Same setup as the public constructor, except that the ident query service is injected
        /// instead of created from the target.
        /// </summary>
        internal MakeServiceCollection(ICoreObject controllerTarget, IIdentQueryService identQueryService)
        {
            IsValidControllTarget(controllerTarget);
            m_ControllerTarget = controllerTarget;
            m_IdentQueryService = identQueryService;
            m_Existing_Db_Numbers = new HashSet<int>();
            m_MakeServiceCounter = new MakeServiceCounter();

        }

        /// <summary>
        /// Resets all five stores so a following ExecuteQuery starts from nothing. The counter is
        /// reset rather than replaced, so a reference obtained earlier from GetMakeServiceCounter
        /// shows the cleared values.
        /// </summary>
        public void Clear()
        {
            m_RootCollection.Clear();
            m_BlockByAddressList.Clear();
            m_Existing_Db_Numbers.Clear();
            m_MakeServiceCounter.ResetValues();
            m_CpuDBs.Clear();
        }

        public MakeServiceItem this[int index]
        {
            get
            {
                // Indexes the top-level list directly, so an index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                return m_RootCollection[index];
            }
        }

        #region IEnumerable Member

        [System.Diagnostics.DebuggerHidden]
        public IEnumerator GetEnumerator()
        {
            // Enumerates the live list; adding or removing items during enumeration makes the List
            // enumerator throw InvalidOperationException.
            return m_RootCollection.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Finds the collected item for the block this DB was generated from. The IsGeneratedFrom
        /// link is tried first. GeneratedFromMaster is read only when that link is missing or is a
        /// TRef. If the first link exists but its block was never collected, the master link is not
        /// tried and null is returned.
        /// </summary>
        public MakeServiceItem GetTypeOfDB(MakeServiceItem currentDBItem)
        {
            // Only data blocks are accepted; any other block type is rejected with
            // ArgumentException.
            if (!currentDBItem.Block.IsTypeOf(DataBlockData.FullName))
            {
                throw new ArgumentException(@"Wrong type of ""currentDBItem""");
            }

            MakeServiceItem item = null;
            ICoreObject targetInstanceBlockObj = currentDBItem.Block.GetLinkedObject(FunctionalObjectData.IsGeneratedFrom);
            if (targetInstanceBlockObj != null && !targetInstanceBlockObj.IsTRef)
            {
                TryGetMakeServiceItem(targetInstanceBlockObj, out item);
            }
            else
            {
                targetInstanceBlockObj = currentDBItem.Block.GetLinkedObject(DataBlockData.GeneratedFromMaster);
                if (targetInstanceBlockObj != null && !targetInstanceBlockObj.IsTRef)
                {
                    TryGetMakeServiceItem(targetInstanceBlockObj, out item);
                }
            }

            return item;
        }

        public bool TryGetBlocksByAddress(string address, out List<ICoreObject> blockList)
        {
            return m_BlockByAddressList.TryGetBlock(address, out blockList);
        }
        /// <summary>
        /// Returns the first top-level item whose Address equals the given string under ordinal
        /// comparison, or false with a null out value.
        /// </summary>
        internal bool TryGetMakeItemByAddress(string address, out MakeServiceItem deletedItem)
        {
            deletedItem = null;
            foreach (var item in m_RootCollection)
            {
                if (item.Address.Equals(address))
                {
                    deletedItem = item;
                    break;
                }
            }
            return deletedItem != null;
        }
        /// <summary>
        /// Fixed query order: OBs, UDTs, system datatypes and templates, code and data blocks, then
        /// classes. Because user-less items go to index 0, user-less blocks from later queries end
        /// up ahead of those from earlier ones. A failed query is skipped without notice.
        /// </summary>
        internal virtual void ExecuteQuery()
        {
            CollectAllObs();
            CollectAllUdts();
            CollectAllSdtsFbts();
            CollectAllBlocks();
            CollectAllClasses();
        }

        /// <summary>
        /// Returns null when the query fails; otherwise it returns an array snapshot of the result.
        /// Cast throws InvalidCastException if the result holds anything that is not an
        /// ICoreObject.
        /// </summary>
        internal IList<ICoreObject> GetSwObjectsFromControllerTarget()
        {
            IEnumerable results;
            var qsuccessful = m_IdentQueryService.TryGetAllBlocksExcludedSfcSfb(out results);
            if (!qsuccessful)
            {
                return null;
            }

            var longTermResult = results.Cast<ICoreObject>().ToArray();
            return longTermResult;
        }

        /// <summary>
        /// Builds the list of collected items that the given item uses. Interface references come
        /// first. Classes then get their base class. Blocks other than data types and DBs also get
        /// ident-based references. Along the way Action may be set to RecompileAll or FullDownload,
        /// and later assignments overwrite earlier ones.
        /// </summary>
        internal List<MakeServiceItem> GetUsedObjects(MakeServiceItem item, IList<MakeServiceItem> parentPath,
                                                    bool excludeSourceBlocksOfIDB = true, bool isLibraryUpload = false)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            var currentBlock = item.Block;
            TypeId typeId = item.Block.GetObjectType().Id;
            // A deleted TRef instruction proxy, any of whose users has already hit a recursion,
            // yields an empty list, so the walk stops there.
            if (item.UsedBy.Any(obj => obj.RecursionDetected) && typeId == IECPLInstructionProxyData.TypeId && currentBlock.IsDeleted && currentBlock.IsTRef)
            {
                return new List<MakeServiceItem>();
            }

            List<MakeServiceItem> usedObjects = GetBlockInterfaceReferences(item, parentPath, excludeSourceBlocksOfIDB);

            // UDTs, DBs, system datatypes and templates only contribute interface references; no
            // base class or ident query is made for them.
            if (typeId == UserTypeData.TypeId || typeId == DataBlockData.TypeId ||
                typeId == SystemDatatypeData.TypeId || typeId == FunctionBlockTemplateData.TypeId)
            {
                return usedObjects;
            }

            GetBaseClassReference(item, usedObjects, parentPath);

            var identmanager = IdentManagerUtilities.GetIdentManager(currentBlock);
            // Without an ident manager, no identifiers can be queried, so the method throws
            // instead of returning a partial list.
            if (identmanager == null)
                throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

            // The ident query has to run while the registration is active; disposing it at the end
            // of the using block ends the registration.
            using (identmanager.Register(IdentManagerRegisterMode.Odbc))
            {
                var usedObjectIdents = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(s_IdentTypeFilter, identmanager);
                // This compares against the Enumerable.Empty instance. Any other empty sequence is
                // still handled, because the foreach then runs zero times.
                if (usedObjectIdents.Equals(Enumerable.Empty<IIdent>()))
                    return usedObjects;

                // Seeded with the blocks already found through the interface, so a block
                // referenced both there and by idents, or by several idents, is added only once.
                PEHashSet<ICoreObject> tempProcessed = new PEHashSet<ICoreObject>();
                Siemens.Welrator.PlcLanguages.Utilities.Collections.AddRange(tempProcessed, usedObjects.Select(mi => mi.Block));
                foreach (IIdent ident in usedObjectIdents)
                {
                    // For library upload, DB-kind idents (dependent, instance and plain DB blocks)
                    // are skipped entirely.
                    if (isLibraryUpload && InvalidIdentForLibraryUpload(ident))
                        continue;

                    // The ProDiag check depends only on the item, so for such an FB every
                    // type-operand ident is taken whether or not its locations are hidden. The
                    // check parses the supervision XML again for each ident.
                    if (IsLinkBetweenTechnologicalObjects(item, ident) || HasVisibleXRefLocations(ident) || IsProDiagFBUsingCentralTimeStamp(item))
                    {
                        ITypeOperand typeOperand = ident as ITypeOperand;
                        // exclude non-block operands, like e.g. parameters and return values
                        if (typeOperand != null)
                        {
                            ICoreObject usedObject = typeOperand.GetBlock();
                            if (usedObject == null)
                            {
                                // The operand has no block object. RecompileAll is set only if its
                                // DB number belongs to a collected DB; otherwise the operand is
                                // ignored.
                                if (typeOperand.BlockType == BlockClass.DB && Existing_Db_Numbers.Contains(typeOperand.Number))
                                {
                                    item.Action = MakeAction.RecompileAll;
                                }
                            }
                            else if (usedObject.IsTRef)
                            {
                                // A TRef target is not added to the result; the using item is
                                // marked FullDownload instead.
                                item.Action = MakeAction.FullDownload;
                            }
                            else if (tempProcessed.Add(usedObject))
                            {
                                MakeServiceItem usedObjectItem;
                                // A block that is not in the collection is ignored if it is a
                                // resource DB, since those are kept apart in m_CpuDBs. A deleted
                                // block marks the item FullDownload, and any other block throws.
                                if (!TryGetMakeServiceItem(usedObject, out usedObjectItem))
                                {
                                    IGeneralBlockSourceData genBlockSourceData = usedObject.GetAttributeSet<IGeneralBlockSourceData>();
                                    if (genBlockSourceData.BlockLanguage != ProgrammingLanguage.RESOURCE)
                                    {
                                        if (usedObject.IsDeleted)
                                        {
                                            item.Action = MakeAction.FullDownload;
                                        }
                                        else
                                        {
                                            throw new MakeServiceException(
                                                string.Format("'{0}': used object '{1}' of type '{2}' has wrong environment type ({3}).",
                                                              item.Block.GetName(),
                                                              usedObject.GetName(),
                                                              usedObject.GetAttributeSet<ICoreAttributes>().Subtype,
                                                              usedObject.Context.EnvironmentType));
                                        }
                                    }
                                }
                                else
                                {
                                    // Records the reverse link once, even when the same pair is
                                    // visited again in a later walk.
                                    if (!usedObjectItem.UsedBy.Contains(item))
                                    {
                                        usedObjectItem.UsedBy.Add(item);
                                    }
                                    // If the used item is already on the current parent path,
                                    // there is a cycle. It is flagged but still added to the
                                    // result, and the caller decides how to stop.
                                    if (parentPath.Contains(usedObjectItem))
                                    {
                                        usedObjectItem.RecursionDetected = true;
                                    }

                                    // Instance DB idents are put at the front of the result, ahead
                                    // of interface references and other idents; everything else is
                                    // appended.
                                    if (ident is IAufDBBlock)
                                    {
                                        usedObjects.Insert(0, usedObjectItem);
                                    }
                                    else
                                    {
                                        usedObjects.Add(usedObjectItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return usedObjects;
        }

        /// <summary>
        /// Resolves blocks named in the block interface into collected items. A null or TRef entry
        /// sets RecompileAll and is skipped. No de-duplication is done here, so an entry yielded
        /// twice appears twice in the result.
        /// </summary>
        protected List<MakeServiceItem> GetBlockInterfaceReferences(MakeServiceItem item, IList<MakeServiceItem> parentPath, bool excludeSourceBlocksOfIDB = true)
        {
            List<MakeServiceItem> usedObjects = new List<MakeServiceItem>();
            var interfaceUsedObjects = InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(item.Block, excludeSourceBlocksOfIDB: excludeSourceBlocksOfIDB);

            foreach (var blockInterfaceObject in interfaceUsedObjects)
            {
                if (blockInterfaceObject == null || blockInterfaceObject.IsTRef)
                {
                    item.Action = MakeAction.RecompileAll;
                }
                else
                {
                    MakeServiceItem usedObjectItem;
                    // An interface block that is not in the collection always ends in an
                    // exception. The message is chosen by checking, in order, whether the block
                    // was deleted, whether it belongs to another target, and finally the
                    // environment type.
                    if (!TryGetMakeServiceItem(blockInterfaceObject, out usedObjectItem))
                    {
                        if (blockInterfaceObject.IsDeleted)
                        {
                            throw new MakeServiceException(
                                    string.Format("'{0}': used object '{1}' of type '{2}' is already deleted!).",
                                                   item.Block.GetName(),
                                                   blockInterfaceObject.GetName(),
                                                   blockInterfaceObject.GetAttributeSet<ICoreAttributes>().Subtype));
                        }
                        if (blockInterfaceObject.GetTarget() != item.Block.GetTarget())
                        {
                            throw new MakeServiceException(
                                    string.Format("'{0}': used object '{1}' of type '{2}' is from different PLC! Expected {3} but was {4}.",
                                                   item.Block.GetName(),
                                                   blockInterfaceObject.GetName(),
                                                   blockInterfaceObject.GetAttributeSet<ICoreAttributes>().Subtype,
                                                   item.Block.GetTarget().GetName(),
                                                   blockInterfaceObject.GetTarget().GetName()));
                        }
                        throw new MakeServiceException(
                                    string.Format("'{0}': used object '{1}' of type '{2}' has wrong environment type ({3}).",
                                                   item.Block.GetName(),
                                                   blockInterfaceObject.GetName(),
                                                   blockInterfaceObject.GetAttributeSet<ICoreAttributes>().Subtype,
                                                   blockInterfaceObject.Context.EnvironmentType));
                    }
                    if (!usedObjectItem.UsedBy.Contains(item))
                    {
                        usedObjectItem.UsedBy.Add(item);
                    }

                    if (parentPath.Contains(usedObjectItem))
                    {
                        usedObjectItem.RecursionDetected = true;
                    }
                    usedObjects.Add(usedObjectItem);
                }
            }
            return usedObjects;
        }
        /// <summary>
        /// Turns a query result into items. A null result adds nothing, and TRef blocks are
        /// skipped. Resource DBs are stored only in m_CpuDBs and are neither listed nor counted.
        /// Other DBs have their number recorded. Every remaining block gets an item and a counter
        /// update.
        /// </summary>
        protected void AddBlocks(IEnumerable blocks)
        {
            if (blocks == null)
            {
                return;
            }

            foreach (ICoreObject block in blocks)
            {
                if (block.IsTRef)
                {
                    continue;
                }

                IGeneralBlockSourceData blockInterface = block.GetAttributeSet<IGeneralBlockSourceData>(false);
                if (blockInterface != null && blockInterface.BlockType == BlockType.DB)
                {
                    // CPU-DBs and simple DBs share the same block type, which is unlucky,
                    // but neccessary for TIA (They work in similar way,
                    // but we want to handle them in different ways)
                    if (blockInterface.BlockLanguage == ProgrammingLanguage.RESOURCE)
                    {
                        m_CpuDBs.Add(block.GetName(), block);
                        continue;
                    }

                    // HashSet.Add ignores a repeated number, so two DBs with the same number leave
                    // one entry.
                    m_Existing_Db_Numbers.Add(blockInterface.Number);

                }

                MakeServiceItem mkSrvItem = new MakeServiceItem(block);

                // Placement depends on HasUsers. For example, A with no users, then B with users,
                // then C with no users gives the order C, A, B.
                if (mkSrvItem.HasUsers)
                {
                    Add(mkSrvItem);
                }
                else
                {
                    Insert(0, mkSrvItem);
                }

                // collect MakeServiceCounter-Data, which supports libraries
                IGeneralBlockSourceData genBlockSourceData = block.GetAttributeSet<IGeneralBlockSourceData>(false);
                // The counter is updated only when the block has this attribute set; the block
                // class is derived from its BlockType.
                if (genBlockSourceData != null)
                {
                    UpdateMakeServiceCounter(block, genBlockSourceData.BlockType.ToBlockClass());
                }
            }
        }

        /// <summary>
        /// Data type block idents always count as visible. Any other ident is visible only if at
        /// least one of its locations is not hidden, so an ident without locations is not visible.
        /// </summary>
        protected static bool HasVisibleXRefLocations(IIdent referenceeIdent)
        {
            if (referenceeIdent is IDataTypeBlock)
                return true;

            foreach (CrossRefLocation location in referenceeIdent.Locations)
            {
                if (location.Hidden == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only when a technological DB refers to an instance DB. Such a link is followed even
        /// if the reference has no visible location.
        /// </summary>
        protected static bool IsLinkBetweenTechnologicalObjects(MakeServiceItem item, IIdent usedObjectIdent)
        {
            return item.Block.IsTypeOf(TechnologicalDataBlockData.FullName) && (usedObjectIdent is IAufDBBlock);
        }

        // Indirect references between blocks are stored in an internal structure
        protected static bool IsProDiagFBUsingCentralTimeStamp(MakeServiceItem item)
        {
            // Every step of the chain must succeed: code block, ProDiag FB language, linked
            // supervision container, XML data, and a CentralTimeStampVariable element with a RefId
            // attribute. The first step that fails returns false.
            if (!item.Block.IsTypeOf(typeof(CodeBlockData)))
            {
                return false;
            }

            var blockInterface = item.Block.GetAttributeSet<IGeneralBlockSourceData>();

            if (blockInterface.BlockLanguage != ProgrammingLanguage.PRODIAG_FB)
            {
                return false;
            }

            var linkedSupervisionContainerObject = item.Block.GetLinkedObject(SupervisionContainerData.InRelations.SupervisionContainer);

            if (linkedSupervisionContainerObject == null)
            {
                return false;
            }

            ISupervisionContainerData supervisionContainerBlockInterface = (ISupervisionContainerData)linkedSupervisionContainerObject.GetAttributeSet(typeof(ISupervisionContainerData));

            var xmlblob = supervisionContainerBlockInterface.Data;
            if (xmlblob == null)
            {
                return false;
            }

            var xmlDoc = xmlblob.LoadAsXmlDocument();
            // The leading "//" searches the whole document, not just the root's children. A null
            // document or root leads to false through the null-conditional operators.
            var tagTimeRef = xmlDoc?.DocumentElement?.SelectSingleNode("//CentralTimeStampVariable[@RefId]");
            if (tagTimeRef != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Adds to the list and the address index together; a null item is ignored.
        /// </summary>
        private void Add(MakeServiceItem item)
        {
            if (item != null)
            {
                m_RootCollection.Add(item);
                m_BlockByAddressList.Add(item.Address, item.Block);
            }
        }

        /// <summary>
        /// Same as Add, but inserts into the list at the given position; the index entry itself has
        /// no position.
        /// </summary>
        private void Insert(int index, MakeServiceItem item)
        {
            if (item != null)
            {
                m_RootCollection.Insert(index, item);
                m_BlockByAddressList.Add(item.Address, item.Block);
            }
        }

        private void CollectAllObs()
        {
            IEnumerable obs;
            var qsuccessful = m_IdentQueryService.TryGetAllBlocksOfTypeOB(out obs);
            if (qsuccessful)
            {
                AddBlocks(obs);
            }
        }

        private void CollectAllUdts()
        {
            IEnumerable results;
            // The UDT query takes a boolean argument whose meaning is not visible here; its
            // results go through AddBlocks like the other queries.
            var qsuccessful = m_IdentQueryService.TryGetAllUDTs(out results, true);
            if (qsuccessful)
            {
                AddBlocks(results);
            }
        }

        private void CollectAllSdtsFbts()
        {
            IEnumerable results;
            var qsuccessful = m_IdentQueryService.TryGetAllBlocksByType(s_TypeFilterSdtFbt, out results);
            if (qsuccessful)
            {
                AddBlocks(results);
            }
        }
        private void CollectAllBlocks()
        {
            IEnumerable results;
            // Uses the variant that excludes OBs, so blocks already collected by CollectAllObs are
            // not collected again.
            var qsuccessful = m_IdentQueryService.TryGetAllBlocksByTypeExceptOBs(s_TypeFilterCollectBlocks, out results);
            if (qsuccessful)
            {
                AddBlocks(results);
            }
        }

        private void CollectAllClasses()
        {
            IEnumerable results;
            var qsuccessful = m_IdentQueryService.TryGetAllBlocksOfTypeCB(out results);
            if (qsuccessful)
            {
                AddBlocks(results);
            }
        }

        /// <summary>
        /// Adds the base class of a class item to usedObjects. A TRef base sets FullDownload. A
        /// base already in the list is left alone. A base that is not collected sets FullDownload
        /// when deleted and throws otherwise. Otherwise the usual back-link, recursion flag and
        /// append follow.
        /// </summary>
        private void GetBaseClassReference(MakeServiceItem item, List<MakeServiceItem> usedObjects, IList<MakeServiceItem> parentPath)
        {
            var currentBlock = item.Block;
            TypeId typeId = item.Block.GetObjectType().Id;
            if (typeId == ClassData.TypeId)
            {
                // The link is read with the NetworkEditorTimeStampReference flag.
                ICoreObject baseClassBlock = currentBlock.GetLinkedObject(ClassData.BaseClass, GetLinkedObjectsFlags.NetworkEditorTimeStampReference);
                if (baseClassBlock != null)
                {
                    PEHashSet<ICoreObject> tempProcessed = new PEHashSet<ICoreObject>();
                    Siemens.Welrator.PlcLanguages.Utilities.Collections.AddRange(tempProcessed, usedObjects.Select(mi => mi.Block));

                    if (baseClassBlock.IsTRef)
                    {
                        item.Action = MakeAction.FullDownload;
                        return;
                    }
                    if (!tempProcessed.Add(baseClassBlock))
                    {
                        return;
                    }

                    MakeServiceItem usedObjectItem;
                    if (!TryGetMakeServiceItem(baseClassBlock, out usedObjectItem))
                    {
                        if (baseClassBlock.IsDeleted)
                        {
                            item.Action = MakeAction.FullDownload;
                            return;
                        }

                        throw new MakeServiceException(
                            string.Format("'{0}': used object '{1}' of type '{2}' has wrong environment type ({3}).",
                                          item.Block.GetName(),
                                          baseClassBlock.GetName(),
                                          baseClassBlock.GetAttributeSet<ICoreAttributes>().Subtype,
                                          baseClassBlock.Context.EnvironmentType));
                    }

                    if (!usedObjectItem.UsedBy.Contains(item))
                    {
                        usedObjectItem.UsedBy.Add(item);
                    }
                    if (parentPath.Contains(usedObjectItem))
                    {
                        usedObjectItem.RecursionDetected = true;
                    }

                    usedObjects.Add(usedObjectItem);
                }
            }
        }

        /// <summary>
        /// Verifies that the ICoreObject parameter is the right Type.
        /// </summary>
        /// <param name="controllerTarget">The ICoreObject that represents TIA Controller Target.</param>
        private void IsValidControllTarget(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (!controllerTarget.IsTypeOf(typeof(ControllerTargetData).FullName))
            {
                throw new ArgumentException("The parameter controllerTarget must be a type of ControllerTargetData.");
            }
        }

        /// <summary>
        /// Increments the counter field for the block's class. DBs marked unlinked are not counted.
        /// Block classes without a case are ignored, because the switch has no default.
        /// </summary>
        protected virtual void UpdateMakeServiceCounter(ICoreObject block, BlockClass blockClass)
        {
            switch (blockClass)
            {
                case BlockClass.OB:
                    m_MakeServiceCounter.OBs++;
                    break;

                case BlockClass.FB:
                    m_MakeServiceCounter.FBs++;
                    break;

                case BlockClass.FC:
                    m_MakeServiceCounter.FCs++;
                    break;

                case BlockClass.DB:
                    if (IsUnlinkedDB(block))
                    {
                        return;
                    }
                    m_MakeServiceCounter.DBs++;
                    break;

                case BlockClass.CB:
                    m_MakeServiceCounter.Classes++;
                    break;

                case BlockClass.SFB:
                    m_MakeServiceCounter.SFBs++;
                    break;

                case BlockClass.SFC:
                    m_MakeServiceCounter.SFCs++;
                    break;

                case BlockClass.SDB:
                    m_MakeServiceCounter.SDBs++;
                    break;

                case BlockClass.UDT:
                    m_MakeServiceCounter.UDTs++;
                    break;
            }
        }

        protected bool IsUnlinkedDB(ICoreObject block)
        {
            // A block without this attribute set, or without the "Unlinked" attribute, counts as
            // linked, since false is the default value.
            var expandoData = block.GetAttributeSet(typeof(IExpandoInformationData), false) as IGenericAttributeSet;
            return expandoData != null && expandoData.GetAttribute("Unlinked", false);
        }

        private bool InvalidIdentForLibraryUpload(IIdent ident)
        {
            // These three DB ident kinds are excluded from the result during library upload.
            return ident is IDepDBBlock || ident is IAufDBBlock || ident is IDBBlock;
        }

        internal bool Remove(MakeServiceItem treeItem)
        {
            // The index entry is removed by address alone, before the list removal; the return
            // value reports only whether the item was in m_RootCollection.
            m_BlockByAddressList.Remove(treeItem.Address);
            return m_RootCollection.Remove(treeItem);
        }

        /// <summary>
        /// Moves an item's index entry from the old address to item.Address, which the caller must
        /// already have updated. Nothing changes unless the old address and block pair was found,
        /// and the list order is untouched.
        /// </summary>
        internal bool RearrangeItemWithNewAddress(string oldAddress, MakeServiceItem item)
        {
            if (m_BlockByAddressList.Remove(oldAddress, item.Block))
            {
                m_BlockByAddressList.Add(item.Address, item.Block);
                return true;
            }
            return false;
        }

        internal MakeServiceCounter GetMakeServiceCounter()
        {
            // Returns the live counter, not a copy, so later AddBlocks and Clear calls change what
            // the caller sees.
            return m_MakeServiceCounter;
        }

        /// Returns the associated MakeServiceItem for the given ICoreObject.
        /// If the ICoreObject is not found, a new MakeServiceItem will be created out of the ICoreObject.
        /// Be aware: If the block has users, a new MakeServiceItem is added at the end of the MakeServiceCollection.
        internal MakeServiceItem GetMakeServiceItem(ICoreObject block)
        {
            // A newly created item is also entered in the address index, but not in the DB number
            // set or the counter.
            MakeServiceItem item;
            if (!TryGetMakeServiceItem(block, out item))
            {
                item = new MakeServiceItem(block);
                if (item.HasUsers)
                {
                    Add(item);
                }
                else
                {
                    Insert(0, item);
                }
            }

            return item;
        }

        /// Tries to find and return the associated MakeServiceItem to the given ICoreObject.
        /// A search is done at the top level of the MakeServiceCollection only.
        internal bool TryGetMakeServiceItem(ICoreObject block, out MakeServiceItem item)
        {
            item = null;
            // Linear search of the top level only, by block Id; the first match wins and null is
            // returned with false when there is none.
            var blockId = block.Id;
            foreach (var makeServiceItem in m_RootCollection)
            {
                if (makeServiceItem.BlockId == blockId)
                {
                    item = makeServiceItem;
                    break;
                }
            }
            return item != null;
        }
    }

    #endregion
}

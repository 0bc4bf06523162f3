/*
 * Gathers, for one failsafe CPU, the objects, object types, library GUIDs and named value types
 * that its failsafe program depends on. Collect first clears earlier results and loads every
 * constant tag linked to the CPU once. It then walks each used F-block: the block's own objects
 * are always added, plain source blocks are also scanned through a registered ident manager for
 * constants, global and DB accesses, tags and named value types, and plain source DBs add only
 * named value types. After the block loop come signature-relevant folders (Plus CPUs only),
 * runtime group pre- and post-processors, CPU-linked objects of the collectable types, and the CPU
 * itself. When references cannot be resolved, the collector falls back to adding every CPU-linked
 * object of the fallback block types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class UsedFObjectsCollector : UsedFObjectsCollectorBase
    {
        /// <summary>
        /// CPU whose failsafe program is scanned; its core object is also the link target in every
        /// ISLINKED query filter built here.
        /// </summary>
        private readonly IFCpu m_Cpu;
        /// <summary>
        /// Throws ArgumentNullException when xRefInformation, coreContext or cpu is null.
        /// </summary>
        public UsedFObjectsCollector(ICoreContext coreContext, IXRefInformation xRefInformation, IFCpu cpu)
        {
            if (xRefInformation == null)
            {
                throw new ArgumentNullException("xRefInformation");
            }
            CoreContext = coreContext ?? throw new ArgumentNullException("coreContext");
            m_Cpu = cpu ?? throw new ArgumentNullException("cpu");
        }

        private ICoreContext CoreContext { get; }

        /// <summary>
        /// ClearCollectedObjects must run first so that calling Collect again does not keep objects
        /// from an earlier run.
        /// </summary>
        public override void Collect()
        {
            ClearCollectedObjects();
            // Fetched once before the loop so the CPU-wide constant query is not repeated per
            // block; CheckConstantsForUsage looks up each block's constant references in this
            // dictionary by ObjectId.
            IDictionary<ObjectId, ICoreObject> allConstants = GetAllConstants();
            foreach (IFBlock usedFBlock in m_Cpu.FailsafeProgram.UsedFBlocks)
            {
                CollectBlock(usedFBlock);
                // Only plain source blocks get the full ident scan; blocks with other extensions
                // contribute only what CollectBlock adds.
                if (usedFBlock.FBlockExtension is IFPlainSourceBlock)
                {
                    CollectTransitiveNvtsFromBlockinterface(usedFBlock);
                    // The registered ident manager is disposed at the end of the using block, so
                    // every lookup through identManager has to happen inside it.
                    using (IFailsafeIdentManager failsafeIdentManager = ((IOfflineBlockBase)usedFBlock).RegisterIdentManager(false))
                    {
                        IIdentManagerExternal identManager = failsafeIdentManager.IdentManager;
                        // If a constant cannot be resolved, every block of the fallback types is
                        // collected. CollectBlockReferrers also decides on its own whether to fall
                        // back to collecting every block.
                        if (CheckConstantsForUsage(allConstants, identManager, usedFBlock))
                        {
                            CollectAllBlocks();
                        }
                        CollectBlockReferrers(identManager);
                        CollectUsedTags(identManager, usedFBlock);
                        CollectLocalNvtTypes(identManager);
                    }
                }
                else if (usedFBlock.FBlockExtension is IFPlainSourceDb)
                {
                    // Plain source DBs contribute interface and local named value types only;
                    // their constants and accesses are not examined.
                    CollectTransitiveNvtsFromBlockinterface(usedFBlock);
                    using (IFailsafeIdentManager failsafeIdentManager2 = ((IOfflineBlockBase)usedFBlock).RegisterIdentManager(false))
                    {
                        IIdentManagerExternal identManager2 = failsafeIdentManager2.IdentManager;
                        CollectLocalNvtTypes(identManager2);
                    }
                }
            }
            if (m_Cpu.TypeInformation.IsPlus)
            {
                // Only folders whose signature supplement reports IsFolderSignatureRelevant are
                // added, taken from FoldersDeep, so nested folders are included.
                foreach (IFolder item in m_Cpu.ProgamBlockFolder.FoldersDeep.Where((IFolder t) => ((IFObject)t).GetSupplement<Siemens.Welrator.Safety.Interface.SignatureService.IFolderSignatureSupplement>().IsFolderSignatureRelevant))
                {
                    AddRelevantObject(((IFObject)item).ExtractEncapsulatedCoreObject());
                }
            }
            foreach (IFRuntimegroup runtimegroup in m_Cpu.FailsafeProgram.Runtimegroups)
            {
                AddProcessorBlocksToRelevantObjects(runtimegroup);
            }
            // Adds every CPU-linked object of the general collectable types, whether or not a
            // block references it.
            CollectByTypeId(EventListener.RelevantObjectChanges.CollectableTypeIds);
            CollectOwnCpu();
        }
        /// <summary>
        /// Null entries are skipped, so a runtime group with only a pre-processor adds just that
        /// one block.
        /// </summary>
        private void AddProcessorBlocksToRelevantObjects(IFRuntimegroup runtimegroup)
        {
            IFRuntimegroupMainBlocks mainBlocks = runtimegroup.MainBlocks;
            foreach (ICodeBlockBase item in new ICodeBlockBase[] { mainBlocks.PreProcessor, mainBlocks.PostProcessor })
            {
                if (item != null)
                {
                    AddRelevantObject(((IFObject)item).ExtractEncapsulatedCoreObject());
                }
            }
        }

        /// <summary>
        /// The DB-access scan runs only if the global-access scan returned true, and a false from
        /// either one triggers the fallback; CollectGlobalAccessesForBlock returns true in every
        /// case, so the outcome rests on CollectDbAccessesForBlock.
        /// </summary>
        private void CollectBlockReferrers(IIdentManagerExternal identManager)
        {
            bool collected = CollectGlobalAccessesForBlock(identManager);
            if (collected)
            {
                collected = CollectDbAccessesForBlock(identManager);
            }
            if (!collected)
            {
                CollectAllBlocks();
            }
        }
        private void CollectAllBlocks()
        {
            CollectByTypeId(EventListener.RelevantObjectChanges.CollectableTypeIds_FallbackBlockReferrers);
        }
        /// <summary>
        /// Builds one object query over all the given types, filtered to objects linked to the CPU,
        /// and adds each hit; the result collection is disposed after enumeration.
        /// </summary>
        private void CollectByTypeId(IEnumerable<TypeId> collectTypeIds)
        {
            ICoreObject cpuCore = ((IFObject)m_Cpu).ExtractEncapsulatedCoreObject();
            // Each TypeId is resolved to its object type through CoreContext.Meta before the
            // iterator is built.
            TypeIterator typeIterator = new TypeIterator((from id in collectTypeIds
                                                         select CoreContext.Meta.GetObjectType(id)).ToArray(), false, false);
            ObjectReferenceExpression objectReferenceExpression = new ObjectReferenceExpression(typeIterator);
            FunctionExpression isLinkedToCpuFunctionExpression = GetIsLinkedToCpuFunctionExpression(typeIterator, cpuCore);
            FilterCondition filterCondition = new FilterCondition(CoreContext, isLinkedToCpuFunctionExpression);
            using (ICoreObjectCollection coreObjectCollection = CoreContext.GetCoreObjectCollection(CoreContext.CreateObjectQuery(objectReferenceExpression, typeIterator, filterCondition, null), (CollectionFlag)0))
            {
                foreach (ICoreObject item in coreObjectCollection)
                {
                    AddRelevantObject(item);
                }
            }
        }
        /// <summary>
        /// Adds a block's library identity, its block core object, its loadable binary and, for
        /// Plus library blocks, its block-number-related id.
        /// </summary>
        private void CollectBlock(IFBlock fBlock)
        {
            IBlock block = ((ICommonBlockBase)fBlock).ExtractEncapsulatedBlock<IBlock>();
            AddLibraryBlock(fBlock);
            AddRelevantObject(((IBusinessLogicObject)block).CoreObject);
            AddBlockLoadableBinaryObject(fBlock);
            AddBlockNumberRelatedBlock(fBlock);
        }
        /// <summary>
        /// For Plus library blocks the id goes into UsedObjectIdsBlockNumberRelated rather than
        /// through AddRelevantObject, while its type still goes into UsedTypeIds.
        /// </summary>
        private void AddBlockNumberRelatedBlock(IFBlock fBlock)
        {
            if (fBlock.IsPlusBlock && fBlock.FBlockExtension.Group == BlockGroup.LibraryBlock)
            {
                ICoreObject coreObject = ((IFObject)fBlock).ExtractEncapsulatedCoreObject();
                UsedObjectIdsBlockNumberRelated.Add(coreObject.Id);
                UsedTypeIds.Add(coreObject.GetObjectType().Id);
            }
        }
        /// <summary>
        /// Groups type GUIDs by library GUID, creating a set the first time a library is seen; two
        /// blocks of one library with type GUIDs A and B give a single entry mapping that library
        /// GUID to {A, B}.
        /// </summary>
        private void AddLibraryBlock(IFBlock fBlock)
        {
            if (fBlock.FBlockExtension is IFLibraryBlock libraryBlock && ((ILibraryBlock)libraryBlock).IsPlcLibElement)
            {
                if (!UsedLibraryGuids.TryGetValue(((ILibraryBlock)libraryBlock).LibraryGuid, out var value))
                {
                    value = new HashSet<Guid>();
                    UsedLibraryGuids.Add(((ILibraryBlock)libraryBlock).LibraryGuid, value);
                }
                value.Add(((ILibraryBlock)libraryBlock).TypeGuid);
            }
        }
        /// <summary>
        /// For each global access, adds the accessed data block if it resolves and the member's
        /// named value type if its type data references one; an unresolved data block is skipped
        /// without causing the fallback.
        /// </summary>
        private bool CollectGlobalAccessesForBlock(IIdentManagerExternal identManager)
        {
            foreach (IGlobalAccess item in identManager.GetIdentsByType(typeof(IGlobalAccess), true, IdentManagerConstants.DefaultIdentSearchMode).OfType<IGlobalAccess>())
            {
                IDataBlock blockBL = item.GetBlockBL();
                if (blockBL != null)
                {
                    AddRelevantObject(((IBusinessLogicObject)blockBL).CoreObject);
                }
                IMember member = ((ISimaticStorage)item).GetMember();
                if (member != null && ((IMemberBase)member).TypeData != null && ((IMemberBase)member).TypeData.ReferencesNamedValueType)
                {
                    AddRelevantNvt(((IMemberBase)member).TypeData.TryGetNamedValueType());
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first DB ident whose block cannot be resolved, which makes
        /// CollectBlockReferrers fall back to all blocks; DBs added before that point stay
        /// collected.
        /// </summary>
        private bool CollectDbAccessesForBlock(IIdentManagerExternal identManager)
        {
            foreach (IDBBlock item in identManager.GetIdentsByType(typeof(IDBBlock), true, IdentManagerConstants.DefaultIdentSearchMode).OfType<IDBBlock>())
            {
                IIECPLObject blockBL = ((ITypeOperand)item).GetBlockBL();
                if (blockBL == null)
                {
                    return false;
                }
                AddRelevantObject(((IBusinessLogicObject)blockBL).CoreObject);
            }
            return true;
        }
        /// <summary>
        /// Adds the named value type of every named value type ident in the block, skipping idents
        /// that do not resolve to one.
        /// </summary>
        private void CollectLocalNvtTypes(IIdentManagerExternal identManager)
        {
            foreach (INamedValueTypeIdent item in identManager.GetIdentsByType(typeof(INamedValueTypeIdent), true, IdentManagerConstants.DefaultIdentSearchMode).OfType<INamedValueTypeIdent>())
            {
                INamedValueType namedValueType = item.GetNamedValueType();
                if (namedValueType != null)
                {
                    AddRelevantNvt(namedValueType);
                }
            }
        }
        /// <summary>
        /// Walks every interface member, including nested ones as far as AllMembers yields them,
        /// and adds each named value type the member's type data references.
        /// </summary>
        private void CollectTransitiveNvtsFromBlockinterface(IFBlock fBlock)
        {
            foreach (IFDataMember allMember in fBlock.BlockInterface.AllMembers)
            {
                if (((IInterfaceMember)allMember).TypeData != null && ((IInterfaceMember)allMember).TypeData.ReferencesNamedValueType)
                {
                    AddRelevantNvt(((IInterfaceMember)allMember).TypeData.TryGetNamedValueType());
                }
            }
        }
        /// <summary>
        /// Classic CPUs add an existing loadable binary unless its core object is being deleted or
        /// already deleted; other CPUs add it only for Plus blocks that report
        /// HasBlockLoadableBinary.
        /// </summary>
        private void AddBlockLoadableBinaryObject(IFBlock fBlock)
        {
            if (m_Cpu.TypeInformation.IsClassic)
            {
                IFBlockLoadableBinary loadableBinary = fBlock.LoadableBinary;
                if (loadableBinary != null)
                {
                    ICoreObject coreObject = ((IFObject)loadableBinary).ExtractEncapsulatedCoreObject();
                    if (!coreObject.IsDeleting && !coreObject.IsDeleted)
                    {
                        AddRelevantObject(coreObject);
                    }
                }
            }
            else if (fBlock.HasBlockLoadableBinary && fBlock.IsPlusBlock)
            {
                AddRelevantObject(((IFObject)fBlock.LoadableBinary).ExtractEncapsulatedCoreObject());
            }
        }

        /// <summary>
        /// Builds the ISLINKED filter over the iterated objects, the CoreObject.Target constant and
        /// the CPU core object; both queries in this class use it to keep only objects tied to this
        /// CPU.
        /// </summary>
        private FunctionExpression GetIsLinkedToCpuFunctionExpression(TypeIterator from, ICoreObject cpuCore)
        {
            return FunctionExpression.Create("ISLINKED", new FilterExpression[] { new ObjectReferenceExpression(from), new ConstantExpression(CoreObject.Target), new ConstantExpression(cpuCore) });
        }

        /// <summary>
        /// Returns true when some constant reference could not be pinned to a specific object,
        /// which makes Collect fall back to all blocks. For example, a reference found in
        /// constantIds adds that tag and its parent and leaves the result false, while a global
        /// constant not in the dictionary sets the result to true.
        /// </summary>
        protected virtual bool CheckConstantsForUsage(IDictionary<ObjectId, ICoreObject> constantIds, IIdentManagerExternal identManager, IFBlock fBlock)
        {
            bool result = false;
            foreach (IConstant item in identManager.GetIdentsByType(typeof(IConstant), true, IdentManagerConstants.DefaultIdentSearchMode).OfType<IConstant>())
            {
                ICoreObject tagRef = item.TagRef;
                if (tagRef != null && constantIds.ContainsKey(tagRef.Id))
                {
                    AddRelevantObject(tagRef);
                    AddRelevantObject(tagRef.GetParent());
                    continue;
                }
                // A global constant that is not among the CPU's constant tags sets the result, but
                // the loop goes on with the remaining constants.
                if (item is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IGlobalConstant)
                {
                    result = true;
                    continue;
                }
                // Constants that are neither in the dictionary, global constants nor named value
                // idents are ignored.
                if (!(item is INamedValueIdent namedValueIdent))
                {
                    continue;
                }
                INamedValue namedValue = namedValueIdent.GetNamedValue();
                if (namedValue == null)
                {
                    result = true;
                    // An unresolved named value ends the scan, so the constants after it are not
                    // examined for this block.
                    break;
                }
                INamedValueType namedValueType = namedValue.NamedValueType;
                if (namedValueType != null)
                {
                    AddRelevantNvt(namedValueType);
                }
            }
            return result;
        }

        /// <summary>
        /// Queries every constant tag data object linked to the CPU and keys the results by
        /// ObjectId, so lookups take constant time.
        /// </summary>
        protected virtual IDictionary<ObjectId, ICoreObject> GetAllConstants()
        {
            TypeId typeId = Siemens.Automation.DomainModel.SimaticConstantTagData.TypeId;
            ICoreObject cpuCore = ((IFObject)m_Cpu).ExtractEncapsulatedCoreObject();
            TypeIterator from = new TypeIterator(CoreContext.Meta.GetObjectType(typeId), true, false);
            ObjectReferenceExpression roperand = new ObjectReferenceExpression(from);
            FunctionExpression isLinkedToCpuFunctionExpression = GetIsLinkedToCpuFunctionExpression(from, cpuCore);
            FilterCondition rightOperand = new FilterCondition(CoreContext, isLinkedToCpuFunctionExpression);
            IQueryExpression queryExpression = CoreContext.CreateObjectQuery(roperand, from, rightOperand, null);
            IDictionary<ObjectId, ICoreObject> dictionary = new Dictionary<ObjectId, ICoreObject>();
            using (ICoreObjectCollection coreObjectCollection = CoreContext.GetCoreObjectCollection(queryExpression, (CollectionFlag)0))
            {
                foreach (ICoreObject item in coreObjectCollection)
                {
                    ObjectId id = item.Id;
                    // Guards against an id that occurs twice in the query result; Dictionary.Add
                    // would throw on the repeated key, so the first object is kept.
                    if (!dictionary.ContainsKey(id))
                    {
                        dictionary.Add(id, item);
                    }
                }
            }
            return dictionary;
        }
        /// <summary>
        /// The CPU object itself is always part of the used set.
        /// </summary>
        private void CollectOwnCpu()
        {
            AddRelevantObject(((IFObject)m_Cpu).ExtractEncapsulatedCoreObject());
        }
    }
}

/*
 * Deletes library elements, instance DBs and instruction proxies that are no longer used, along
 * with system folders that have become empty. The make context's scope and error state decide how
 * much is removed: a make with errors or a scope below Controller removes only unused proxies,
 * plus unused library IDBs for an error-free Units make. An error-free Controller make marks used
 * objects by walking proxies and library elements into an inUse set. Candidates go into toDelete,
 * inUse is subtracted from it, and the rest is deleted in one call before the program resources
 * and safety compiler folders are tried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.AccessFramework;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.DataAccess;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockServices.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.CleanUpEnvironment
{
    internal class RemoveUnusedSystemElements : IGlobalEnvironmentModifyingTask
    {
        /// <summary>
        /// Supplies the library IDBs that have no template-derived blocks; it runs on each cleanup,
        /// and its result must not be null because its Length is read.
        /// </summary>
        readonly Func<ICoreObject[]> m_GetAllUnreferencedIDBOfLibElements;
        /// <summary>
        /// Maps a folder kind to its folder object; a null return is tolerated by the
        /// null-conditional lookup and by TryDeleteFolder.
        /// </summary>
        readonly Func<SplFolder, ICoreObject> m_GetFolder;
        readonly ICoreObject m_ControllerTarget;
        readonly ICoreObject m_ProgramBlocksFolder;

        public TaskPriority Priority { get; }

        public RemoveUnusedSystemElements(
            TaskPriority priority,
            Func<ICoreObject[]> getAllUnreferencedIDBOfLibElements,
            Func<SplFolder, ICoreObject> getFolder,
            ICoreObject controllerTarget,
            ICoreObject programBlocksFolder)
        {
            Priority = priority;

            m_GetAllUnreferencedIDBOfLibElements =
                getAllUnreferencedIDBOfLibElements ?? throw new ArgumentNullException("getAllUnreferencedIDBOfLibElements");
            m_GetFolder = getFolder ?? throw new ArgumentNullException("getFolder");
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException("controllerTarget");
            m_ProgramBlocksFolder = programBlocksFolder ?? throw new ArgumentNullException("programBlocksFolder");
        }

        /// <summary>
        /// The result carries empty added and failed lists and always reports success without
        /// aborting the make.
        /// </summary>
        public EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            RemoveUnusedLibraryElementsAndItsIdbs(context);
            return new EnvironmentModifyingMakeTaskResult(new List<IBlockInfo>(), new List<BlockInfoId>())
            {
                Success = true,
                AbortMake = false
            };
        }

        void RemoveUnusedLibraryElementsAndItsIdbs(IMakeContext context)
        {
            MakeScope.ParallelMakeScope makeScope = context.Selection.Scope;
            bool hasErrors = context.CompileHasErrors;

            /* Unless the whole controller was compiled without errors,
             * only the unused instance dbs are removed, and that only for a units make. */
            if (hasErrors || makeScope < MakeScope.ParallelMakeScope.Controller)
            {
                // For example, a Controller make with errors and an error-free Units make both
                // reach this branch; only the Units make also deletes unused library IDBs, while
                // both delete unused instruction proxies.
                if (!hasErrors && makeScope == MakeScope.ParallelMakeScope.Units)
                {
                    RemoveUnusedInstanceDbsOfLibraryElements();
                }

                /* Instruction proxies are not aggregated by any folder, for that
                 * reason they are not deleted by the cleanup system folder action */
                RemoveUnusedInstructionProxies();
                return;
            }

            /* Remove all unused library elements, including the instance dbs */
            RemoveUnusedInstanceDbsOfLibraryElements();
            // inUse gathers everything reached from used proxies and used library elements, and
            // toDelete gathers unused proxies and library elements. An object can enter toDelete
            // and be reached as used later, because AddBlockAndDependents never removes from
            // toDelete.
            PEHashSet<ICoreObject> inUse = new PEHashSet<ICoreObject>(32);
            PEHashSet<ICoreObject> toDelete = new PEHashSet<ICoreObject>();
            // Proxies are walked first, so library elements already marked through a used proxy
            // are skipped by the inUse check in IterateLibraryElements.
            IterateInstructionProxies(inUse, toDelete);
            IterateLibraryElements(m_ControllerTarget, inUse, toDelete);

            // This pass takes back objects that were queued and then marked as used, such as a
            // library element found unused before another element's interface walk reached it. The
            // loop stops early once nothing is left to delete.
            foreach (var item in inUse)
            {
                toDelete.Remove(item);
                if (toDelete.Count == 0)
                    break;
            }

            if (toDelete.Count != 0)
            {
                ICoreContext ctx = m_ControllerTarget.Context;
                ctx.DeleteObjects(toDelete.ToArray());
            }

            ICoreObject systemBlocksFolder = m_GetFolder(SplFolder.SystemBlocksFolder);
            // The program resources folder goes only if it is an empty plain folder, and its
            // parent goes instead when that folder is the parent's only aggregated element.
            TryDeleteFolder(systemBlocksFolder?.FindBySubType(FolderData.AggregatedElements, "ProgramResourcesFolder"), andParentFolder: true);
            TryDeleteFolder(m_GetFolder(SplFolder.SafetyCompilerBlocksFolder));
        }

        /// <summary>
        /// Deletes the IDBs from the delegate, except those whose NeverRemoveFromSystemFolder
        /// expando is true, then tries to delete the program resources folders of the units that
        /// held them.
        /// </summary>
        void RemoveUnusedInstanceDbsOfLibraryElements()
        {
            //Remove idb elements which has no template derived blocks
            ICoreObject[] unreferencedIDBsWithoutTemplatesDerivedBlocks = m_GetAllUnreferencedIDBOfLibElements();
            var systemBlocksFolders = new List<ICoreObject>();

            if (unreferencedIDBsWithoutTemplatesDerivedBlocks.Length != 0)
            {
                // The first IDB's context is used to delete the whole batch.
                ICoreContext ctx = unreferencedIDBsWithoutTemplatesDerivedBlocks[0].Context;

                //Skip never remove idbs
                ICoreObject[] toDeleteIdbs = unreferencedIDBsWithoutTemplatesDerivedBlocks
                    .Where(c => !c.GetIECPLExpandoData("NeverRemoveFromSystemFolder", false))
                    .ToArray();

                if (toDeleteIdbs.Length != 0)
                {
                    // The folders are looked up before the IDBs are deleted. Several IDBs in one
                    // unit yield the same folder more than once, and the IsDeleted check below
                    // skips a folder that is already gone.
                    systemBlocksFolders = GetSystemBlocksFolderInsideUnit(toDeleteIdbs);
                    ctx.DeleteObjects(toDeleteIdbs);
                }

                foreach (ICoreObject systemBlocksFolder in systemBlocksFolders)
                {
                    if (!systemBlocksFolder.IsDeleted)
                    {
                        TryDeleteFolder(systemBlocksFolder, true);
                    }
                }
            }
        }

        /// <summary>
        /// A proxy counts as unused here only when it has neither an instruction link nor a
        /// DerivesTo link, so a proxy with derived blocks is kept even without instructions.
        /// </summary>
        void RemoveUnusedInstructionProxies()
        {
            var toDelete = new List<ICoreObject>(4);

            // When an instruction proxy is unused, there is a chance to delete the project element for that instruction and the proxy itself.
            foreach (var instrProxy in EnumerateInstructionProxies())
            {
                if (!instrProxy.HasLinks(IECPLInstructionProxyData.InstructionToInstrProxyInverse)
                    && !instrProxy.HasLinks(IECPLInstructionProxyData.DerivesTo))
                {
                    toDelete.Add(instrProxy);
                }
            }

            if (toDelete.Count != 0)
            {
                ICoreContext ctx = m_ControllerTarget.Context;
                ctx.DeleteObjects(toDelete.ToArray());
            }
        }

        void IterateInstructionProxies(PEHashSet<ICoreObject> inUse, PEHashSet<ICoreObject> toDelete)
        {
            /* Once an instruction is used in a block, there will be an instruction proxy for it.
             * When such a proxy is used, add the proxy and dependent instructions (objects) to inUse,
             * otherwise add the proxy to toDelete set, which means that the instance db can be deleted */
            foreach (ICoreObject instrProxy in EnumerateInstructionProxies())
            {
                // Marking a used proxy also keeps every block it derives to and, recursively,
                // every proxy it depends on.
                if (instrProxy.HasLinks(IECPLInstructionProxyData.InstructionToInstrProxyInverse))
                {
                    //The InstructionProxy is in use
                    AddProxyAndDependentObjects(instrProxy, inUse, toDelete);
                    continue;
                }

                // An unused proxy already reached through another proxy's DependsOn link is kept.
                // If it is queued first and reached later, AddProxyAndDependentObjects takes it
                // back out of toDelete.
                if (inUse.Contains(instrProxy))
                    continue;

                toDelete.Add(instrProxy);
            }
        }

        IEnumerable<ICoreObject> EnumerateInstructionProxies()
        {
            return m_ProgramBlocksFolder.EnumerateLinkedObjects(
                IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData, false);
        }

        /// <summary>
        /// Elements already in use are skipped; used ones mark themselves and their interface
        /// dependencies, and unused ones are queued for deletion.
        /// </summary>
        static void IterateLibraryElements(ICoreObject target, PEHashSet<ICoreObject> inUse, PEHashSet<ICoreObject> toDelete)
        {
            /* The library elements like templates are imported into the project, called LE, LibraryElements */
            foreach (ICoreObject libElement in EnumerateLibraryElements(target))
            {
                if (inUse.Contains(libElement))
                    continue;

                if (IsUsedLibElement(libElement))
                {
                    if (libElement.IsCodeBlockData())
                    {
                        // A used code block that does not derive from a proxy is kept like
                        // any other used element.
                        ICoreObject instructionProxy = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
                        // A used code block derived from a proxy is kept through that proxy, which
                        // also marks the proxy's DerivesTo blocks and DependsOn proxies.
                        if (instructionProxy != null)
                            AddProxyAndDependentObjects(instructionProxy, inUse, toDelete);
                        else
                            AddBlockAndDependents(libElement, inUse);
                    }
                    else
                    {
                        AddBlockAndDependents(libElement, inUse);
                    }
                }
                else
                {
                    /* The library elements may also contain unused user-defined types or instantiated blocks. 
                     * This means that the associated instance dbs will also be deleted */
                    toDelete.Add(libElement);
                }
            }
        }

        /// <summary>
        /// Deletes a folder only if it is non-null, exactly of the folder type, and aggregates
        /// nothing. With andParentFolder, a parent whose aggregated link count is 1, meaning it
        /// holds only this folder, is deleted instead; a parent with a second element stays, and
        /// only the folder is deleted.
        /// </summary>
        static void TryDeleteFolder(ICoreObject folder, bool andParentFolder = false)
        {
            if (folder != null
                && folder.IsExactTypeOf(FolderData.TypeId)
                && !folder.HasLinks(FolderData.AggregatedElements))
            {
                if (andParentFolder)
                {
                    ICoreObject parent = folder.GetParent();
                    if (parent.GetLinkCount(FolderData.AggregatedElements) == 1)
                    {
                        parent.Delete();
                        return;
                    }
                }

                folder.Delete();
            }
        }

        /// <summary>
        /// Returns the program resources folder of each block inside a unit, found through base
        /// unit data, program blocks folder and system blocks folder. A block whose chain breaks at
        /// any step adds nothing, and the list may contain duplicates.
        /// </summary>
        static List<ICoreObject> GetSystemBlocksFolderInsideUnit(ICoreObject[] blockCoreObjects)
        {
            List<ICoreObject> systemfolders = new List<ICoreObject>();

            foreach (ICoreObject block in blockCoreObjects)
            {
                if (block.IsInsideUnit())
                {
                    ICoreObject baseUnitData = block.GetBaseUnitData();
                    ICoreObject progBlocksFolder = baseUnitData?.GetProgramBlocksFolder(false);
                    ICoreObject systemBlocksFolder = progBlocksFolder?.FindBySubType(FolderData.AggregatedElements, "SystemBlocksFolder");
                    ICoreObject programResourcesFolder = systemBlocksFolder?.FindBySubType(FolderData.AggregatedElements, "ProgramResourcesFolder");

                    if (programResourcesFolder != null)
                    {
                        systemfolders.Add(programResourcesFolder);
                    }
                }
            }
            return systemfolders;
        }

        static void AddProxyAndDependentObjects(ICoreObject proxy, PEHashSet<ICoreObject> inUse, PEHashSet<ICoreObject> toDelete)
        {
            // Add returns false for an object that is already marked, which ends the recursion on
            // shared or cyclic DependsOn links.
            if (!inUse.Add(proxy))
            {
                return;
            }
            // A proxy queued earlier by IterateInstructionProxies is taken back out here.
            toDelete.Remove(proxy);
            foreach (ICoreObject dependent in proxy.EnumerateLinkedObjects(IECPLInstructionProxyData.DerivesTo, false))
            {
                AddBlockAndDependents(dependent, inUse);
            }

            foreach (ICoreObject dependent in proxy.EnumerateLinkedObjects(IECPLInstructionProxyData.DependsOn, false))
            {
                AddProxyAndDependentObjects(dependent, inUse, toDelete);
            }
        }

        /// <summary>
        /// Marks a block and, recursively, every block used in its interface; a block that is
        /// already marked ends the walk, which also stops cycles.
        /// </summary>
        static void AddBlockAndDependents(ICoreObject block, PEHashSet<ICoreObject> inUse)
        {
            if (!inUse.Add(block))
            {
                return;
            }

            foreach (ICoreObject usedObject in block.EnumerateBlocksUsedInBlockInterface(false, true, true))
            {
                AddBlockAndDependents(usedObject, inUse);
            }
        }

        static IEnumerable<ICoreObject> EnumerateLibraryElements(ICoreObject target)
        {
            // Selects code blocks, user types, system data types and function block templates,
            // filtered on VersionId against a value bound as a query parameter.
            string query = target.SelectBlocks("CodeBlockData", "UserTypeData", "SystemDatatypeData", "FunctionBlockTemplateData")
                            + " WHERE block.ICoreTypeObjectAttributes.VersionId <> $emptyGuid";
            
            IQueryExpression queryExpression = target.Context.CreateQuery(query);
            queryExpression.Parameters["emptyGuid"].Value = Guid.Empty;
            return target.RunQuery(queryExpression);
        }

        /// <summary>
        /// An element counts as used if it has type operand ident containers, if it is a referenced
        /// structured type, if its interface is used by a data block, a technological data block or
        /// a non-library block, or if it sits in the safety compiler blocks folder. The checks run
        /// in this order and stop at the first match.
        /// </summary>
        static bool IsUsedLibElement(ICoreObject libElement)
        {
            if (libElement.HasLinks(CodeBlockData.SWObjectData2TypeOperandIdentContainerData)
                || IsStructuredTag(libElement)
                || libElement.EnumerateBlocksWhereInterfaceIsUsed(
                        false,
                        false,
                        false,
                        false).Any(b =>
                            b.IsDataBlockData() ||
                            b.IsExactTypeOf(TechnologicalDataBlockData.TypeId) || !b.IsLibElement())
                || IsInsideSafetyLibFolder(libElement))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only user types and system data types qualify, and only when some data type reference
        /// points back to them.
        /// </summary>
        static bool IsStructuredTag(ICoreObject libElement)
        {
            var typeId = libElement.GetObjectType().Id;

            if (typeId != UserTypeData.TypeId && typeId != SystemDatatypeData.TypeId)
            {
                return false;
            }

            return libElement.HasLinks(UserTypeData.DataTypeRefInverse);
        }

        /// <summary>
        /// Only the direct parent folder's subtype is compared, so deeper nesting inside that
        /// folder does not count.
        /// </summary>
        static bool IsInsideSafetyLibFolder(ICoreObject libElement)
        {
            var parentFolder = libElement.GetParent();
            var parentFolderSubType = parentFolder.GetCoreSubtype();
            return parentFolderSubType == "SafetyCompilerBlocksFolder";
        }
    }
}

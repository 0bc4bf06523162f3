namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Filter;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    ///     Class <see cref="ProgramResourcesFolderCleanUp" /> used for clean up unused blocks in folder 'Program resources'.
    ///     It can be extended for other folders in later versions.
    /// </summary>
    internal class ProgramResourcesFolderCleanUp : IECPLSystemFolderBase
    {
        private readonly HashSet<ICoreObject> parentsInProgress = new HashSet<ICoreObject>();
        /// <summary>
        ///     Initializes a new instance of the <see cref="ProgramResourcesFolderCleanUp"/> class.
        /// </summary>
        /// <param name="identProgramXRef">Ident ProgramXRef.</param>
        /// <param name="iecplSystemfolderIdentifier">Identifies the IECPL system folder which is Program Resources</param>
        internal ProgramResourcesFolderCleanUp(
            IIdentManagerProgramXRef identProgramXRef,
            IIECPLSystemfolderIdentifier iecplSystemfolderIdentifier)
        {
            this.ProgramXRefViaIdents = identProgramXRef;
            this.IecplSystemfolderIdentifier = iecplSystemfolderIdentifier;
        }

        /// <summary>
        ///     This method return all objects in folder 'Program resources' which is not used
        /// </summary>
        /// <param name="controllerTarget">the controller target</param>
        /// <param name="subtypeIdentifier">typeIdentifier</param>
        /// <param name="deleteUserInstanceDb">False: instance-DBs will not be deleted</param>
        /// <param name="deleteSystemfolder"> Whether the system folder itself should be deleted or not. </param>
        /// <param name="systemFolder">[Input/Output] the CoreObject for the system resource folder</param>
        /// <returns>List of unused objects</returns>
        internal IList<ICoreObject> GetUnusedProgramResourcesFolderElements(
            ICoreObject controllerTarget,
            string subtypeIdentifier,
            bool deleteUserInstanceDb,
            bool deleteSystemfolder,
            ICoreObject systemFolder)
        {
            System.Collections.Generic.IList<ICoreObject> systemElements;
            System.Collections.Generic.IList<ICoreObject> userElements;

            // Collects unused system blocks first, then unused user blocks, so system blocks come
            // first in the returned list.
            var allUnusedElements = new List<ICoreObject>(4);

            // When deleteUserInstanceDb is false, every data block is left out of both lists and
            // so is never offered for deletion.
            ProgramResourcesFolderCleanUp.GetElementsByType(
                systemFolder,
                !deleteUserInstanceDb,
                out systemElements,
                out userElements);

            IList<ICoreObject> unusedSystemblocks = this.GetUnusedSystemblocks(systemElements, systemFolder);

            allUnusedElements.AddRange(unusedSystemblocks);

            IList<ICoreObject> unusedUserblocks = this.GetUnusedUserblocks(userElements, systemFolder);

            allUnusedElements.AddRange(unusedUserblocks);

            return allUnusedElements;
        }

        /// <summary>
        /// Splits the folder content by the IsDerivedFrom link: elements that have it go to
        /// systemElements, the rest to userElements. Elements for which SkipDeletion holds go to
        /// neither list.
        /// </summary>
        private static void GetElementsByType(
            ICoreObject systemFolder,
            bool skipUserInstanceDBs,
            out IList<ICoreObject> systemElements,
            out IList<ICoreObject> userElements)
        {
            userElements = new List<ICoreObject>(4);
            systemElements = new List<ICoreObject>(4);

            using (IQueryEnumerator queryResults = RunQuery(
                "USING Siemens.Automation.DomainModel \r\n" +
                "                                    USING Siemens.Automation.ObjectFrame \r\n" +
                "                                    SELECT swObject.OBJECTS \r\n" +
                "                                    FROM OBJECTS(FolderData) sf, \r\n" +
                "                                    sf->AggregatedElements<SWObjectData> swObject",
                systemFolder))
            {
                foreach (ICoreObject systemElement in queryResults)
                {
                    // This check runs before the split, so a skipped data block is dropped even if
                    // it has an IsDerivedFrom link.
                    if (skipUserInstanceDBs && systemElement.IsTypeOf(DataBlockData.FullName))
                    {
                        continue;
                    }

                    if (SkipDeletion(systemElement))
                    {
                        continue;
                    }

                    if (systemElement.GetLinkedObject(CoreObject.IsDerivedFrom) != null)
                    {
                        // only systemBlocks have this relation
                        systemElements.Add(systemElement);
                    }
                    else
                    {
                        userElements.Add(systemElement);
                    }
                }
            }
        }

        /// <summary>
        /// A system block is kept if its instruction is called, its type has instances in use, or
        /// an implementation that depends on its proxy is in use. The survivors are filtered again
        /// by CheckForUnusedMultiInstance.
        /// </summary>
        private IList<ICoreObject> GetUnusedSystemblocks(IList<ICoreObject> systemElements, ICoreObject systemFolderToCleanUp)
        {
            var unusedBlocks = new List<ICoreObject>();

            // check pre-requisites for deletion
            foreach (ICoreObject systemElement in systemElements)
            {
                ICoreObject baseSystemInstruction = systemElement.GetLinkedObject(CoreObject.IsDerivedFrom);

                // Because of the null check, a block whose IsDerivedFrom link cannot be read here
                // is treated as unused and goes on to the multi-instance check.
                if (baseSystemInstruction != null &&
                    (this.CheckIfInstructionImplementationIsInUse(systemElement, baseSystemInstruction)
                     || this.TypeHasInstancesInUse(systemElement, systemFolderToCleanUp)
                     || this.CheckIfDependInstructionInUse(baseSystemInstruction, systemFolderToCleanUp)))
                {
                    continue;
                }

                unusedBlocks.Add(systemElement);
            }

            // Calls and multi instances always depend on the corresponding call or the multi instance itself
            // So we must also check this case 
            IList<ICoreObject> callsUsedForMultiInstancesUsedForMultiInstances =
                this.CheckForUnusedMultiInstance(unusedBlocks);

            return callsUsedForMultiInstancesUsedForMultiInstances;
        }

        /// <summary>
        /// Checks if the given instruction implementation is in use.
        /// </summary>
        /// <param name="instructionImplementation">The instruction implementation to check. This can be an BRIVOBEX implementation.</param>
        /// <param name="instructionProxy">The instruction proxy for the implementation. If the instruction implementation is an BRIVOBEX implementation, then this is its proxy
        /// because BRIVOBEX implementations have no own proxy.</param>
        /// <returns><c>True</c> if the instruction implementation is used by another block.</returns>
        private bool CheckIfInstructionImplementationIsInUse(
            ICoreObject instructionImplementation,
            ICoreObject instructionProxy)
        {
            if (instructionProxy == null)
            {
                throw new ArgumentNullException(nameof(instructionProxy));
            }
            // The cross-reference service is loaded from the proxy's own working context, not
            // taken from ProgramXRefViaIdents.
            IWorkingContext workingContext = ((IDlc)instructionProxy.Context).WorkingContext;
            IIdentManagerProgramXRef identProgramXRef =
                workingContext.DlcManager.LoadByDlcId<IIdentManagerProgramXRef>(
                    DlcIds.Iecpl.IdentManagerProgramXRef);

            IEnumerable<ICoreObject> instructionProxyUsages =
                identProgramXRef.DetermineUsagesOfInstructionProxy(instructionProxy);

            foreach (var instructionProxyUsage in instructionProxyUsages)
            {
                IIECPLObject identManagerHolder =
                   IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(instructionProxyUsage) as IIECPLObject;

                if (identManagerHolder != null)
                {
                    // The cookie keeps the using block's ident manager registered while its idents
                    // are read. It is released on every exit, including the early return.
                    using (IIdentManagerCookie identManagerCookie = identManagerHolder.IdentManager.Register())
                    {
                        var allInstructionsUsedByOtherBlock =
                         identManagerHolder.IdentManager.GetIdentsByType(typeof(IInstruction));

                        if (allInstructionsUsedByOtherBlock != null)
                        {
                            foreach (var ident in allInstructionsUsedByOtherBlock)
                            {
                                var instruction = (IInstructionInternal)ident;
                                var proxyInUse = instruction.GetLinkedLibraryProxy();

                                // A block can reference several proxies, so only idents that link
                                // to this proxy are checked further.
                                if (proxyInUse == instructionProxy)
                                {
                                    if (this.HasXRefLocationsForUsedInstruction(instruction, instructionImplementation))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The proxy is shared by all its implementations. Matching OriginalPartName at each call
        /// location tells whether this particular implementation block is the one used.
        /// </summary>
        private bool HasXRefLocationsForUsedInstruction(
            IInstruction instruction,
            ICoreObject instructionBlock)
        {
            foreach (CrossRefLocation location in instruction.Locations)
            {
                IInstructionUsage instructionLocation = instruction.GetInstructionUsageForLocation(
                                                                   location.NetId,
                                                                   location.UId);

                IInstructionImplementationDetails instImpl =
                    instructionLocation.InstructionImplementation.GetImplementationDetails();

                // If no location matches, the result is false even when the instruction has
                // locations.
                if (instImpl.OriginalPartName ==
                    instructionBlock.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops every candidate that is a multi-instance or callee of a block that is kept. Blocks
        /// found to be in use are remembered in usedMi, so later candidates that reach them stop
        /// early.
        /// </summary>
        private IList<ICoreObject> CheckForUnusedMultiInstance(IEnumerable<ICoreObject> blocksToCheck)
        {
            var unusedMi = new List<ICoreObject>();
            var usedMi = new List<ICoreObject>();

            // check pre-requisites for deletion
            foreach (ICoreObject curBlock in blocksToCheck)
            {
                // A candidate already marked as used by an earlier recursive check is skipped, and
                // it is not added to the result.
                if (usedMi.Contains(curBlock))
                {
                    continue;
                }

                if (!this.CheckForMultiInstanceUsage(curBlock, usedMi, blocksToCheck))
                {
                    unusedMi.Add(curBlock);
                }
                else
                {
                    usedMi.Add(curBlock);
                }
            }

            return unusedMi;
        }

        /// <summary>
        /// Checks if the block is used in a way whic prevents deletion (i.e. it's multiinstance of a used block, it is used by another block, ...)
        /// </summary>
        /// <param name="curBlock">The block to check.</param>
        /// <param name="usedBlocks">The blocks already found to be in use.</param>
        /// <param name="blocksToCheck">The blocks that are candidates for deletion.</param>
        /// <returns>
        /// <c>True</c> if the block is used and cannot be deleted.
        /// <c>False</c> if the blocks is not used and can be deleted.
        /// </returns>
        private bool CheckForMultiInstanceUsage(ICoreObject curBlock, List<ICoreObject> usedBlocks, IEnumerable<ICoreObject> blocksToCheck)
        {
            // Candidates are checked in two ways: as a multi-instance inside another block's
            // interface, and as a direct callee.
            IEnumerable<ICoreObject> multiInstParents =
                InterfaceModelHelper.EnumerateBlocksWhereLibraryInterfaceIsUsed(curBlock, true);

            foreach (ICoreObject multiInstParent in multiInstParents)
            {
                if (this.CheckParentForMultiInstanceUsage(usedBlocks, blocksToCheck, multiInstParent))
                {
                    return true;
                }
            }

            var directParents = ProgramXRefViaIdents.DetermineUsagesOfBlock(curBlock);
            foreach (ICoreObject directParent in directParents)
            {
                if (this.CheckParentForMultiInstanceUsage(usedBlocks, blocksToCheck, directParent))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A parent outside the candidate set means the child stays. A parent inside the set only
        /// counts if it is itself in use, which is found by recursion.
        /// </summary>
        private bool CheckParentForMultiInstanceUsage(List<ICoreObject> usedBlocks, IEnumerable<ICoreObject> blocksToCheck, ICoreObject multiInstParent)
        {
            // Invalid parents, for example already-deleted objects, are ignored and do not keep
            // the child alive.
            if (!multiInstParent.IsValidObject())
            {
                return false;
            }

            if (!blocksToCheck.Contains(multiInstParent))
            {
                // the instance is used by a block that will not be deleted
                return true;
            }

            // Once a parent is known to be in use, this returns early without recursing again.
            // This also stops the recursion on chains of blocks that were already resolved.
            if (usedBlocks.Contains(multiInstParent))
            {
                // don't check the same block twice
                return true;
            }

            // Parents that are still undecided further up are tracked, so a cycle of candidate
            // blocks that use each other ends here instead of recursing again.
            if (!this.parentsInProgress.Add(multiInstParent))
            {
                return false;
            }

            try
            {
                if (this.CheckForMultiInstanceUsage(multiInstParent, usedBlocks, blocksToCheck))
                {
                    usedBlocks.Add(multiInstParent);
                    return true;
                }
            }
            finally
            {
                this.parentsInProgress.Remove(multiInstParent);
            }

            return false;
        }

        private IList<ICoreObject> GetUnusedUserblocks(IList<ICoreObject> userElements, ICoreObject systemFolderToCleanUp)
        {
            var unusedBlocks = new List<ICoreObject>();

            // check pre-requisites for deletion
            foreach (ICoreObject systemElement in userElements)
            {
                // OBs are not checked, because they all are 'used'
                if (systemElement.GetCoreSubtype().StartsWith("OB", StringComparison.OrdinalIgnoreCase) ||
                    ProgramXRefViaIdents.DetermineUsagesOfBlock(systemElement).Any() ||
                    this.TypeHasInstancesInUse(systemElement, systemFolderToCleanUp) ||
                    this.LibraryTypeInstanceIsInTest(systemElement))
                {
                    continue;
                }

                unusedBlocks.Add(systemElement);
            }

            return unusedBlocks;
        }

        /// <summary>
        /// A library-type instance whose by-copy instance object is in work counts as in use, so it
        /// is kept.
        /// </summary>
        private bool LibraryTypeInstanceIsInTest(ICoreObject systemElement)
        {
            bool isInTest = false;

            if (LibraryTypeHelper.EnabledCoreObjectType(systemElement))
            {
                var byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(systemElement);
                if (byCopyInstanceObject != null)
                {
                    isInTest = byCopyInstanceObject.IsInWork();
                }
            }

            return isInTest;
        }

        /// <summary>
        /// Walks the DependsOnInverse links recursively. The result is true if any dependent
        /// implementation is used, has used instances or multi-instances, has derived objects for
        /// which SkipDeletion holds, or has a dependent of its own that is in use.
        /// </summary>
        private bool CheckIfDependInstructionInUse(ICoreObject instructionProxy, ICoreObject systemFolderToCleanUp)
        {
            bool result = false;

            using (var impls = instructionProxy.GetLinkedObjects(IECPLInstructionProxyData.DependsOnInverse, GetLinkedObjectsFlags.ShowAllRelations))
            {
                foreach (ICoreObject implementation in impls)
                {
                    if (ProgramXRefViaIdents.DetermineUsagesOfInstructionProxy(implementation).Any())
                    {
                        result = true;
                    }
                    else
                    {
                        using (var derivesToAll = implementation.GetLinkedObjects(CoreObject.InRelations.DerivesTo, GetLinkedObjectsFlags.ShowAllRelations))
                        {
                            // Each following line ORs onto the previous result, so a true from an
                            // earlier check is kept.
                            result = derivesToAll.Cast<ICoreObject>().Any(derivedObject => this.TypeHasInstancesInUse(derivedObject, systemFolderToCleanUp));
                            result = result || derivesToAll.Cast<ICoreObject>().Any(TypeIsMultiinstanceInUse);
                            result = result || derivesToAll.Cast<ICoreObject>().Any(SkipDeletion);
                        }
                    }

                    if (result)
                    {
                        break;
                    }

                    // Recursion only reaches implementations whose own check was false, because a
                    // true result breaks out of the loop first.
                    if (this.CheckIfDependInstructionInUse(implementation, systemFolderToCleanUp))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private static IQueryEnumerator RunQuery(string queryString, ICoreObject startObject)
        {
            IQueryExpression query = startObject.Context.CreateQuery(queryString);

            return startObject.Context.GetQueryEnumerator(query, new[] { startObject });
        }

        private static bool TypeIsMultiinstanceInUse(ICoreObject systemElement)
        {
            // The false argument differs from the true argument used in
            // CheckForMultiInstanceUsage.
            bool result = InterfaceModelHelper.EnumerateBlocksWhereLibraryInterfaceIsUsed(systemElement, false).Any();

            return result;
        }
    }
}

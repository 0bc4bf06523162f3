/*
 * Restores the library parts that a block's instructions rely on. Restore walks each instruction
 * ident of the block, fetches its linked library proxy through GetOrRecreateProxy, and for each
 * usage location makes sure the part named by the implementation details is on the target, copying
 * it when absent. Proxy regeneration is shared state between the two methods and happens at most
 * once per Restore call. Any failure, such as an unusable proxy, a failed copy or a block number
 * changed by copying, sets the block's make level to CodeGeneration.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    /// <summary>
    /// Environment Restorer for restoring instruction elements
    /// based on instruction idents.
    /// </summary>
    internal class InstructionIdentBasedLibraryElementRestorer : IEnvironmentRestorer
    {
        private readonly VELVOTROLibraryServiceInternal m_LibraryService;

        /// <summary>
        /// Set by GetOrRecreateProxy after it regenerates proxies; Restore resets it at the start
        /// of each call.
        /// </summary>
        private bool m_ProxiesAlreadyRegenerated;

        /// <summary>
        /// Initializes an instance of InstructionIdentBasedLibraryElementRestorer.
        /// </summary>
        /// <param name="libraryService">The library service to be used.</param>
        public InstructionIdentBasedLibraryElementRestorer(VELVOTROLibraryServiceInternal libraryService)
        {
            m_LibraryService = libraryService ?? throw new ArgumentNullException(nameof(libraryService));
        }

        /// <summary>
        /// Restores elements required on instructions.
        /// </summary>
        /// <param name="blockInfo">Block Info for which the restoration is happening.</param>
        /// <param name="compileLogger">Logger to be used.</param>
        public void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            // Starts true and is only ever cleared, so a single failure anywhere in the loop
            // decides the make level at the end.
            bool copied = true;

            var identManager = (IIdentManager)blockInfo.IECPLObject.IdentManager;
            var instructions = identManager.EnumerateIdents<IInstruction>();

            // Must be reset before the loop so each Restore call may regenerate proxies once, even
            // if a previous call already did.
            m_ProxiesAlreadyRegenerated = false;
            // Part names already looked up in this call; shared across all instructions, so each
            // part is checked and copied at most once per Restore.
            HashSet<string> accumulatedPartNames = new HashSet<string>();
            foreach (IInstructionInternal instructionIdent in instructions)
            {
                ICoreObject proxy = GetOrRecreateProxy(instructionIdent);
                // Even after a possible regeneration, a missing or TRef-only proxy counts as a
                // failure, and that instruction's locations are not visited.
                if (proxy == null || proxy.IsTRef)
                {
                    copied = false;
                    continue;
                }
                foreach (CrossRefLocation xrefLoc in instructionIdent.Locations)
                {
                    IInstructionUsage instructionUsage = instructionIdent.GetInstructionUsageForLocation(xrefLoc.NetId, xrefLoc.UId);
                    var impl = instructionUsage.InstructionImplementation;
                    var implDetails = impl.GetImplementationDetails();
                    if (implDetails.Implementation == TypeOfInstructionImplementation.NoImplementation)
                    {
                        // refresh dynamically replaced instructions
                        impl.UpdateImplementationDetails();
                        implDetails = impl.GetImplementationDetails();
                    }

                    var originalPartName = implDetails.OriginalPartName;
                    // Usages with no part name, or with a part already handled earlier in this
                    // call, need no further lookup.
                    if (originalPartName.IsNullOrEmpty() || accumulatedPartNames.Contains(originalPartName))
                    {
                        continue; //optimize runtime
                    }

                    ICoreObject partOnTarget = m_LibraryService.GetPartFromPnvInstructionProxy(proxy, originalPartName, identManager.Target);
                    // The name is recorded before the lookup result is checked, so a failed copy
                    // is not retried for later usages of the same part.
                    accumulatedPartNames.Add(originalPartName);
                    if (partOnTarget == null)
                    {
                        string privateCompilerSelector = instructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector();

                        var otherBlockNumber = implDetails.BlockNumber;
                        // wrapper of gat copying
                        copied &= impl.CopyCurrentCodeBlockToTarget(originalPartName, privateCompilerSelector);

                        // If copying changed the block number, for example from 5 to 7, the
                        // details are set back to 5 and the usage is treated as not copied.
                        if (otherBlockNumber != instructionUsage.InstructionImplementation.GetImplementationDetails().BlockNumber)
                        {
                            instructionUsage.InstructionImplementation.SetImplementationDetails(implDetails.Implementation, otherBlockNumber, implDetails.OriginalPartName);
                            copied = false;
                        }
                    }
                }
            }

            if (!copied)
            {
                // Lowering the make level to CodeGeneration makes the block go through code
                // generation again.
                blockInfo.SetMakeLevel(MakeLevel.CodeGeneration);
            }
        }

        private ICoreObject GetOrRecreateProxy(IInstructionInternal instructionIdent)
        {
            ICoreObject proxy = instructionIdent.GetLinkedLibraryProxy();
            // After one regeneration in this call, later idents with missing proxies just return
            // what the lookup gives, without regenerating again.
            if (!m_ProxiesAlreadyRegenerated)
            {
                // if no proxy can be found then refresh instruction tree to have dynamically replaced instructions up to date
                if (proxy == null || proxy.IsTRef)
                {
                    var generator = instructionIdent.IdentManager.GetService<IInstructionProxyRegenerator>();
                    generator.RegenerateProxies();
                    m_ProxiesAlreadyRegenerated = true;
                    proxy = instructionIdent.GetLinkedLibraryProxy();
                }
            }
            return proxy;
        }
    }
}

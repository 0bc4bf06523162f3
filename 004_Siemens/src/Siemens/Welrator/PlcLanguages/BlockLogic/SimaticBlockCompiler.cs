using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UserProjectManagement.BL.BlockLogic;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Core;
using Siemens.Welrator.PlcLanguages.Public.BL.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compiles all compile units of a SimaticPlusBlock into multiple networks and generates code cards for the PLC.
    /// </summary>
    public class SimaticBlockCompiler : WelratorClassicMultiNetworkBlockCompilerBase
    {
        /// <summary>
        /// Creates an independent clone of this compiler.
        /// </summary>
        /// <param name="workingContext">Context in which the clone shall run.</param>
        /// <returns>The DLC clone.</returns>
        protected override Siemens.Automation.Basics.IDlc IDlcClone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // Cloning without a context is rejected, because the clone has to be attached to a
            // working context before it can be used.
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The context given is bound to the clone only, not to this compiler.
            // The clone is a fresh instance and takes no attached block over, so it has to be
            // attached to a block again before it can compile.
            SimaticBlockCompiler clone = new SimaticBlockCompiler();
            clone.WorkingContext = workingContext;
            ((IDlc)clone).Attach(workingContext);

            return clone;
        }

        /// <summary>
        /// Attaches the code block, which shall be compiled, to this compiler.
        /// </summary>
        /// <param name="block">The code block.</param>
        /// <returns><b>true</b> if the block could be attached successfully, otherwise <b>false</b>.</returns>
        protected override bool Attach(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // The core object id check runs before the target test, so an override can reject a
            // block even when its target does not match.
            CheckCoreObjectId(block);

            // Only blocks of the classic target context are accepted. Any other target makes
            // Attach return false and leaves CodeBlock unchanged.
            if (block.TargetContext == "MC7_CLASSIC")
            {
                // A block with no controller target is accepted just as one whose target is of the
                // expected controller target data type.
                if (block.ControllerTarget == null || block.ControllerTarget.IsTypeOf("Siemens.Automation.DomainModel.ControllerTargetData"))
                {
                    // Setting CodeBlock also refreshes the cached compile units and drops the
                    // cached ident manager.
                    CodeBlock = block as ICodeBlock;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The preparations for PostCompile
        /// </summary>
        protected override void CleanAfterUpdate()
        {
            // Post-compile procedures run before Purge, so the ident manager state is still there
            // while those procedures use it.
            this.IdentManager.DoPostCompileProcedures();
            this.IdentManager.Purge();
        }

        /// <summary>
        /// Prepares the compilation of networks.
        /// </summary>
        /// <returns>Always true.</returns>
        protected override bool ProceduresBeforeCompileNetworks()
        {
            // The code length is reset here because CompileNetworks only adds to it. Without the
            // reset, the lengths of an earlier compile would be counted again.
            Mc7Length = 0;

            this.IdentManager.DoPreCompileProcedures();
            // The LStack file is written after the pre-compile procedures, so it reflects the
            // ident manager state they set up.
            ExportLStackFileInternal(CodeBlock);

            return true;
        }

        /// <summary>
        /// Implementation of the BlockCompilerBase virtual method that is called
        /// by the BlockCompilerBase to compile all the networks.
        /// </summary>
        /// <param name="codeblockStatements">Always set to null.</param>
        /// <returns><b>true</b> if all networks were compiled successfully, otherwise <b>false</b>.</returns>
        protected override bool CompileNetworks(out List<IBaseStatement> codeblockStatements)
        {
            // This compiler keeps no statements for Expand. The base Expand ignores the null list.
            codeblockStatements = null;
            bool isSuccess = true;

            // save current collection of compile units
            ICompileUnitCollection units = CodeBlock.CompileUnits;

            //loop through all compile units
            foreach (ICompileUnitInternal unit in units)
            {
                // A unit that throws NotImplementedException stops the loop at once, and the units
                // after it are not compiled.
                bool currentNetworkCompileSuccess = true;
                try
                {
                    // The jumps stored in the compile unit are cleared at the beginning of every compile process.
                    unit.Jumps.Clear();

                    // A failed unit does not stop the loop, so every remaining network is still
                    // compiled and reports its own errors.
                    currentNetworkCompileSuccess = unit.Compile();
                    if (!currentNetworkCompileSuccess)
                    {
                        // Set error flag.
                        isSuccess = false;
                    }
                    // The unit's code length is added even when the unit failed, so Mc7Length
                    // covers every compiled unit. For example, units of 10, 0 and 24 give 34.
                    Mc7Length += unit.Compilation.Length;
                }
                catch (NotImplementedException)
                {
                    // After this break, ResetLStackToInit is skipped for the failing unit.
                    isSuccess = false;
                    break;
                }

                // After compiling a network, reset the LStack to the init state.
                // This improves the FSD (NET0108396) and PSD error handling (NET0426666).
                IdentManager.ResetLStackToInit();
            }
            return isSuccess;
        }

        /// <summary>
        /// Overriden method that is called by the Update() workflow after BlockInterface::Compile.
        /// </summary>
        /// <param name="updateDependencies">Controls whether the block should be made.</param>
        /// <returns><b>true</b> if the update brings no errors, otherwise <b>false</b>.</returns>
        protected override bool Update(bool updateDependencies)
        {
            // The result starts as true and is only ever set to false, so any one failing step
            // makes the whole update fail.
            bool updateSuccessful = true;

            CleanBeforeUpdate();

            // blockInterfaceMessages holds the messages that have to be transfered into the DbFu block message queue.
            // When there are any ident check messages only the errors are transfered and they will replace the messages that have
            // come from the call of BlockInterface::Compile().
            CompileResult compileResult;
            ICompileMessageCollection blockInterfaceMessages;
            bool blockInterfaceHasErrors;

            // The first interface messages are kept so that they can be told apart later from the
            // messages of a recompile.
            compileResult = BlockInterface.Compile(updateDependencies);
            blockInterfaceMessages = compileResult.Messages;
            blockInterfaceHasErrors = compileResult.HasErrors;

            // Identifiers that became invalid through changed types lead to adaptation. Otherwise
            // all networks are made without operand changes.
            IList<IdentCheckResult> invalidIdentsResults = IdentManager.CheckIdentsForMake(false);

            // An empty array stands for "no operand changes" for units that have no adaptation
            // entry.
            OperandUpdateInfo[] tempOperandUpdateInfo = new OperandUpdateInfo[0];

            if (invalidIdentsResults.Count > 0)
            {
                // call AdaptIdents
                IDictionary<int, List<OperandUpdateInfo>> identChangeInfos = IdentManager.AdaptIdents(invalidIdentsResults);
                // Adapted identifiers make the existing code stale, so the code timestamp is
                // reset.
                if (identChangeInfos != null && identChangeInfos.Count > 0)
                {
                    CodeBlock.TimeStamps.Set(TimestampType.CodeTimestamp, default(DateTime));
                }

                // Key 0 holds the adaptations for the block interface itself. Other keys are
                // compile unit RefIDs.
                List<OperandUpdateInfo> blockInterfaceUpdateInfo;
                // idents of block interface variables have been updated, so trigger BlockInterface::Compile() and check again
                // for invalid idents:
                if (identChangeInfos.TryGetValue(0, out blockInterfaceUpdateInfo))
                {
                    // Identifiers are checked again after the recompile, because the adapted
                    // interface can make further references invalid.
                    if (BlockInterface.AdaptIdents(blockInterfaceUpdateInfo))
                    {
                        compileResult = BlockInterface.Compile(false);
                        invalidIdentsResults = IdentManager.CheckIdentsForMake(false);
                        if (invalidIdentsResults.Count > 0)
                        {
                            IDictionary<int, List<OperandUpdateInfo>> identChangeInfosMore = IdentManager.AdaptIdents(invalidIdentsResults);
                            // The new entries are merged into the first set, so units listed in
                            // both get all their changes.
                            if (identChangeInfosMore.Count > 0)
                            {
                                // merge OperandUpdateInfos after block interface adaptation
                                identChangeInfos = MergeOperandUpdateInfosAfterAdaption(identChangeInfos, identChangeInfosMore);
                            }
                        }
                    }
                    else
                    {
                        compileResult = BlockInterface.Compile(false);
                    }

                    // Transfer messages from BlockInterface::Compile()
                    if (compileResult.Messages.Count > 0)
                    {
                        // After a recompile, the new interface messages are posted here, in place
                        // of the messages from the first compile.
                        compileResult.Messages.AddTo(CodeBlock.FeedbackContext);
                    }

                    if (compileResult.HasErrors)
                    {
                        updateSuccessful = false;
                    }
                }

                // make the network that is affected by ident check... or make all networks
                foreach (ICompileUnit currentCompileUnit in CodeBlock.CompileUnits)
                {
                    // Only units with an adaptation entry get the changed operands. All others are
                    // made with the empty set.
                    if (identChangeInfos.TryGetValue(currentCompileUnit.RefID, out blockInterfaceUpdateInfo))
                    {
                        if (currentCompileUnit.UpdateMake(blockInterfaceUpdateInfo.ToArray(), updateDependencies) == false)
                        {
                            updateSuccessful = false;
                        }
                        // timestamp
                        CodeBlock.TimeStamps.Set(TimestampType.ExternalMessageTimestamp, default(DateTime));
                    }
                    else
                    {
                        if (currentCompileUnit.UpdateMake(tempOperandUpdateInfo, updateDependencies) == false)
                        {
                            updateSuccessful = false;
                        }
                    }
                }
            }
            else // When any FSTs have been compiled after the last type exists...
            {
                // make all networks
                foreach (ICompileUnit currentCompileUnit in CodeBlock.CompileUnits)
                {
                    if (currentCompileUnit.UpdateMake(tempOperandUpdateInfo, updateDependencies) == false)
                    {
                        updateSuccessful = false;
                    }
                }

                // reset copy call information for cross target calls
                IdentManager.ResetCrossTargetCopyFlagAfterCompile();
            }

            // A successfully called BlockInterface::Compile() (no adaptation to changed FST has happened) has to be transfered to the tempMessages!
            if (blockInterfaceMessages == compileResult.Messages && blockInterfaceMessages.Count > 0)
            // re-set the messages generated by BlockInterface
            {
                blockInterfaceMessages.AddTo(CodeBlock.FeedbackContext);
            }

            // Interface errors fail the update only when both the first and the last interface
            // compile reported errors.
            if (blockInterfaceHasErrors == true && compileResult.HasErrors == true)
            {
                updateSuccessful = false;
            }

            if (updateSuccessful)
            {
                // The compiled interface result is kept only after a fully successful update.
                AsSsb = compileResult.AsSSB;
            }

            return updateSuccessful;
        }

        /// <summary>
        /// Integrates the debug information.
        /// </summary>
        /// <param name="compileUnits">List of all compile units.</param>
        /// <param name="compileUnitLength">Length of each compile unit.</param>
        /// <returns><b>true</b> if the networks entries into debug informations were integrated successfully, otherwise <b>false</b>.</returns>
        protected override bool IntegrateClassicDebugInformation(List<ICompileUnit> compileUnits, List<int> compileUnitLength)
        {
            if (compileUnits == null)
            {
                throw new ArgumentNullException("compileUnits");
            }
            if (compileUnitLength == null)
            {
                throw new ArgumentNullException("compileUnitLength");
            }

            // These arrays run parallel: entry i holds unit i, its start offset and its length.
            // For example, lengths 10, 20 and 5 give offsets 0, 10 and 30.
            ICompileUnit[] networkBaseRefIDs = new ICompileUnit[compileUnits.Count];
            int[] networkBaseOffset = new int[networkBaseRefIDs.Length];
            int[] networkCodeLength = new int[networkBaseRefIDs.Length];
            int mc7Pointer = 0;

            for (int i = 0; i < networkBaseRefIDs.Length; ++i)
            {
                networkBaseRefIDs[i] = compileUnits[i];
                int unitLength;
                // A unit whose length cannot be read stops the integration before any unit
                // compiler has been called.
                if (!GetNetworkLengthFromArray(compileUnitLength.ToArray(), i, out unitLength))
                {
                    return false;
                }

                networkCodeLength[i] = unitLength;
                networkBaseOffset[i] = mc7Pointer;
                mc7Pointer += unitLength;
            }

            foreach (ICompileUnit currentCompileUnit in CodeBlock.CompileUnits)
            {
                // Units whose compiler is not classic are skipped and leave the result unchanged.
                IUnitCompiler compiler = (IUnitCompiler)currentCompileUnit.GetLanguageService(typeof(IUnitCompiler));

                if (compiler is IUnitCompilerClassic)
                {
                    // Each classic unit gets the whole layout and the total Mc7Length. The first
                    // unit that fails stops the integration.
                    if (((IUnitCompilerClassic)compiler).IntegrateDebugInformation(networkBaseRefIDs, networkBaseOffset, networkCodeLength,
                        Mc7Length, 2) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Does the cleanup after having compiled all networks.
        /// </summary>
        /// <param name="errors">Errors exist.</param>
        /// <returns><b>true</b> if successful otherwise <b>false</b>.</returns>
        protected override bool ClassicPostCompileCleanUp(bool errors)
        {
            // If the post-compile procedures fail, the ident manager is purged and the base
            // cleanup is skipped.
            if (!IdentManager.DoPostCompileProcedures())
            {
                IdentManager.Purge();
                return false;
            }

            // After successful post-compile procedures, the result of the base cleanup is
            // returned.
            return base.ClassicPostCompileCleanUp(errors);
        }

        #region Private
        /// <summary>
        /// Writes LStack file.
        /// </summary>
        /// <param name="codeBlock">Current ICodeBlock</param>
        protected virtual void ExportLStackFileInternal(ICodeBlock codeBlock)
        {
            // The method is virtual, so derived classes can replace the static export.
            BinaryExporter.ExportLStackFile(codeBlock);
        }

        /// <summary>
        /// Removes the expando attribute for the code block.
        /// </summary>
        /// <param name="expandoAttribute">Expando attribute which is to be removed.</param>
        protected virtual void RemoveExpandoBlockAttribute(string expandoAttribute)
        {
            // This forwards to the block. CodeBlock must be attached first.
            CodeBlock.RemoveExpandoBlockAttribute(expandoAttribute);
        }
        #endregion Private
    }
}

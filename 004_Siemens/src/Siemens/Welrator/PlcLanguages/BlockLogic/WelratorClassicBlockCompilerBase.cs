using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Hwcn.BlockLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Versions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public abstract class WelratorClassicBlockCompilerBase : SimaticBlockCompilerBase
    {
        private const int InvalidIndex = -1;
        private const int MultipleLabel = -2;
        private const byte JumpIndexInstructionByte1 = 0x70;
        private const byte JumpIndexInstructionByte2 = 0x09;
        private const int NumberOfNetworksSize = 2;

        protected int Mc7Length{ get; set; }
        protected byte[] Mc7{ get; set; }
        protected byte[] AddInfo{ get; set; }
        protected byte[] AsSsb{ get; set; }

        protected override void Detach()
        {
            CodeBlock = null;
            AddInfo = null;
            AsSsb = null;
            Mc7 = null;
        }

        protected override bool BindingCheck()
        {
            return true;
        }

        protected override bool Compile()
        {
            if (IsDebugInformationStorageResetRequired())
            {
                ResetDebugInformationStorage();
            }
            return base.Compile();
        }

        protected override bool PostCompile()
        {
            // Here true means errors occurred, so the debug info creator is checked on failure.
            // Final cleanup runs only on success.
            var errors = PostCompileInternal();
            if (errors)
            {
                CheckDebugInformationCreatorDoesNotExist(CodeBlock);
            }
            else
            {
                CompileFinalCleanUp();
            }
            // Returns whatever PostCompileInternal returned, which is true when it succeeded.
            return errors;
        }

        private bool PostCompileInternal()
        {
            var errors = false;

              
            var unpaddedLocalSize = GetDefaultLocalDataLength(); 
       
            // The two extra bytes hold the end marker written at the end of FillAdditionalInfo.
            // Mc7Length must be at least the sum of all network compilation lengths, or the copy
            // overflows.
            Mc7 = new byte[Mc7Length + 2]; 
            var compileUnits = CodeBlock.CompileUnits;
            var compileUnitLengths =
                new List<int>(compileUnits.Count); // stores sizes of all compile unit binaries in bytes
            var exportDone = WriteXmlIntoFile(compileUnits);
            // When an override has written the units to a file, code assembly and binary creation
            // are skipped. Debug integration still runs with an empty length list.
            if (!exportDone)
                { 
                // The lists are copies, so the callees cannot change the block's own collection.
                // FillAdditionalInfo fills compileUnitLengths, and ResolveJumps then reads them.
                FillAdditionalInfo(new List<ICompileUnit>(compileUnits), compileUnitLengths, ref unpaddedLocalSize);
                errors |= ResolveJumps(new List<ICompileUnit>(compileUnits), compileUnitLengths);
                if (errors)
                {
                    // On unresolved or duplicate labels the method returns at once. No binary is
                    // created, and no debug integration or ident cleanup runs.
                    return false;
                }

                // Local data length is kept at an even number of bytes, for example 7 becomes 8.
                if (unpaddedLocalSize % 2 != 0)
                {
                    unpaddedLocalSize++; // round up to an even number of bytes
                }

                CodeBlock.LocalClassicDataLength = unpaddedLocalSize;

                errors |= CreateLoadableBinary();
            }

            LanguageChangeableCheck.CheckLanguageChangeable(CodeBlock);

            var collCompileUnit = new List<ICompileUnit>(compileUnits); 
            if (!IntegrateClassicDebugInformation(collCompileUnit, compileUnitLengths))
            {
                return false;
            }

            // Check if debug information creator has to be deleted for empty blocks.
            if (compileUnits.Count == 0)
            {
                // An empty block produces no debug info, so a cached creator for it is removed.
                var debugInfoCreator = StaticPayLoadCache.GetValue(CodeBlock) as IDebugBlockInformationCreator;

                if (debugInfoCreator != null)
                {
                    StaticPayLoadCache.DeleteKey(CodeBlock);
                }
            }

            if (!ClassicPostCompileCleanUp(errors))
            {
                return false;
            }

            // update and check implementation details after compilation of whole block.
            InstructionsImplementationDetails.UpdateAndCheckImplementationDetails(IdentManager);

            // This returns true on success. A binary creation or export failure sets errors, so
            // the result is false.
            return !errors;
        }
    /// <summary>
        ///     Integrates the debug information into the debug block information.
        /// </summary>
        /// <param name="compileUnits">The compile units, which should be added to the debug block information.</param>
        /// <param name="compileUnitLength">The length of the compile units.</param>
        protected virtual bool IntegrateClassicDebugInformation(List<ICompileUnit> compileUnits,
            List<int> compileUnitLength)
        {
            return true;
        }
         protected virtual uint GetDefaultLocalDataLength()
        {
            var layout = CodeBlock.BlockInterface.BlockMemoryLayout;
            // The stack size is in bits. It is rounded up to a whole byte and converted to bytes,
            // so 13 bits gives 2. Without a memory layout the size is 0.
            var unpaddedLocalSize = layout == null ? 0 : layout.LocalStack.LocalStackUnpaddedSize.RoundUpByte() / 8;
            return (uint)unpaddedLocalSize;
        }

        /// <summary>
        ///     Fills the <see cref="WelratorClassicBlockCompilerBase.AddInfo"/> array.
        /// </summary>
        /// <param name="compileUnits">The compile units to fill into the array.</param>
        /// <param name="compileUnitLength">The length of the compile units.</param>
        /// <param name="maxLStack">Out parameter. Actually used maximum network L-stack.</param>
        protected virtual void FillAdditionalInfo(List<ICompileUnit> compileUnits, List<int> compileUnitLength,
            ref uint maxLStack)
        {
            var codeIndex = 0;
            var addIndex = 0;
            var jumpListIndex = 0;
            if (compileUnits == null)
            {
                throw new ArgumentNullException("compileUnits");
            }

            if (compileUnitLength == null)
            {
                throw new ArgumentNullException("compileUnitLength");
            }

            // --- Write Jump list data into Mc7.Info ---

            // two bytes for the number of networks and two bytes for every network length

            var jumpListIndexStart = (compileUnits.Count + 1) * 2;
            var jumpTotal = 0;
            // collect length informations from networks and init additional info array
            foreach (ICompileUnitInternal compileUnit in compileUnits)
            {
                jumpTotal += compileUnit.Jumps.Count;
            }

            jumpListIndex = jumpListIndexStart;
            //+1 for the jump counter
            AddInfo = new byte[((compileUnits.Count + 1) + jumpTotal + 1) * 2];

            // write number of networks 
            AddInfo[addIndex] = (byte) compileUnits.Count;
            addIndex++;
            AddInfo[addIndex] = (byte) (compileUnits.Count >> 8);
            addIndex++;

            // The jump count sits directly after the length table, at (count + 1) * 2. Jump
            // entries follow it.
            AddInfo[jumpListIndex] = (byte) jumpTotal;
            jumpListIndex++;
            AddInfo[jumpListIndex] = (byte) (jumpTotal >> 8);
            jumpListIndex++;

            var lastCodeIndex = 0;
            foreach (ICompileUnitInternal compileUnit in compileUnits)
            {
                // 1. Set net length (AddInfo) and copy networks into complete code segment (Mc7)
                if (compileUnit.Compilation.Length != 0)
                {
                    // update Mc7 with network data
                    compileUnit.Compilation.CopyTo(Mc7, codeIndex);
                    // For an empty network this keeps the previous network's start, and its jumps
                    // are computed from there.
                    lastCodeIndex = codeIndex; // remember start index of this network
                    codeIndex += compileUnit.Compilation.Length;

                    // update addinfo with length of network
                    AddInfo[addIndex] = (byte) (compileUnit.Compilation.Length);
                    addIndex++;
                    AddInfo[addIndex] = (byte) (compileUnit.Compilation.Length >> 8);
                    addIndex++;
                    compileUnitLength.Add(compileUnit.Compilation.Length);
                }
                else
                {
                    // empty network
                    AddInfo[addIndex] = 0;
                    addIndex++;
                    AddInfo[addIndex] = 0;
                    addIndex++;
                    compileUnitLength.Add(0);
                }

                // 2. write offset for every jump into AddInfo
                foreach (LabelOffset jump in compileUnit.Jumps)
                {
                    // Jump entries are word offsets from the block start: the network's start byte
                    // plus the jump's offset within it, halved. A jump at byte 6 of a network
                    // starting at byte 20 is stored as 13.
                    var i = lastCodeIndex + jump.Offset;
                    i /= 2;
                    AddInfo[jumpListIndex] = (byte) (i);
                    jumpListIndex++;
                    AddInfo[jumpListIndex] = (byte) (i >> 8);
                    jumpListIndex++;
                }


                // maxLStack starts at the block's default local size and only grows. The result is
                // the larger of that size and every network's peak L-stack.
                if (GetNetworkMaxStackSize(compileUnit) > maxLStack)
                {
                    maxLStack = GetNetworkMaxStackSize(compileUnit);
                }
            }

            //set end of mc7-block;					
            Mc7[codeIndex] = 0x65;
            codeIndex++;
            Mc7[codeIndex] = 0x00;
        }

        /// <summary>
        ///     Gets the maximum size of the L-stack of the network from the compile unit.
        /// </summary>
        /// <param name="compileUnit">The compile unit describing the network.</param>
        /// <returns>The size of the L-stack.</returns>
        protected virtual uint GetNetworkMaxStackSize(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            return ((IBaseStatementListCompiler) compileUnit.GetAwlCompiler()).MaxLStack;
        }

        protected virtual bool GetNetworkLengthFromArray(int[] compileUnitLengthArray, int compileUnitIndex,
            out int compileUnitLength)
        {
            // The length is -1 whenever the lookup fails. A failure also logs a generic compile
            // error against the block.
            compileUnitLength = -1;
            bool result;
            if (compileUnitIndex < 0)
            {
                result = false;
            }
            else if (compileUnitLengthArray == null || compileUnitLengthArray.Length == 0)
            {
                result = false;
            }
            else if (compileUnitIndex >= compileUnitLengthArray.Length)
            {
                result = false;
            }
            else
            {
                compileUnitLength = compileUnitLengthArray[compileUnitIndex];
                result = true;
            }
            
            if (!result)
            {
                MessageCellParameters messageCellParams = new MessageCellParameters(StandardLocationNavigator.Create(CodeBlock, -1, -1, 1),
                    Array.Empty<object>());
                ((IBlockBase) CodeBlock)?.FeedbackContext?.Log(
                    "FeedbackBlocklogic", "BL_COMPILE_FAILED", default(DisplayStrategy), messageCellParams);
            }

            return result;
        }


        /// <summary>
        ///     Overload this method to calculate the address offset of the network for the debug information.
        /// </summary>
        /// <param name="compileUnit">The network for which the offset should be calculated.</param>
        /// <param name="offsetOfPrevUnits">The address offset of the <paramref name="compileUnit"> in the whole block.</paramref></param>
        protected virtual void CompileUnitDebugInfoAddressOffsetCalculation(ICompileUnit compileUnit,
            int offsetOfPrevUnits)
        {
        }

        /// <summary>
        /// Creates the loadable binary from the MC7 code and the additional info and optionally exports it.
        /// </summary>
        /// <param name="export">True if binary should be exported to child item.</param>
        /// <returns>True if the export failed, false otherwise.</returns>
        protected virtual bool CreateLoadableBinary(bool export = true)
        {
            var blockBinary = (IClassicLoadableBinary)CodeBlock.GetOrCreateLoadableBinary();

            blockBinary.LocalClassicDataLength = (int)CodeBlock.LocalClassicDataLength;
            // A rejected binary counts as a failure and returns true, and export is skipped.
            if (!blockBinary.SetBinaryData(Mc7, AddInfo, AsSsb))
            {
                return true;
            }

            // refine code in case of KHP block family
            if (CodeRefinement.IsFamilyProtectionActive(CodeBlock))
            {
                if (CodeRefinement.HasToDoRefinement(CodeBlock))
                {
                    if (!CodeRefinement.DoRefinement(CodeBlock))
                    {
                        CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_KHP_ACTIVATE_FAILED",
                            default(DisplayStrategy), null);
                        return true;
                    }
                }
                else
                {
                    AddInfo = new byte[4];
                }
            }

            if (export)
            {
                BinaryExporter.ExportBinary(CodeBlock);
            }

            return false;
        }

        /// <summary>
        /// Performs a cleanup of compiler cache (identmanager "bloated").
        /// </summary>
        /// <remarks>
        /// The identmanager holds a copy of all idents which where used at least once (including all references to all enums and subblock interfaces).
        /// To prevent memory issues we clean up to all identmanager at the end of an import, a compile or a sourceset load.
        /// </remarks>
        /// <param name="errors"><c>true</c> if there were compile errors, <c>false</c> otherwise.</param>
        protected virtual bool ClassicPostCompileCleanUp(bool errors)
        {
            IdentManager.Purge();
            return true;
        }

       

        /// <summary>
        /// If overloaded in sub class the compile units of the given block should be stored in file for later debugging.
        /// </summary>
        /// <param name="compileUnits">The compile units of the given block to be stored.</param>
        /// <returns> True if export was done false otherwise.</returns>
        protected virtual bool WriteXmlIntoFile(ICompileUnitCollection compileUnits)
        {
            return false;
        }

        /// <summary>
        /// Resolves the jumps contained in all networks and modifies the binary code accordingly.
        /// </summary>
        /// <param name="compileUnits">
        /// All networks which compose the block.
        /// </param>
        /// <param name="compileUnitLength">
        /// All network lengths.
        /// </param>
        protected bool ResolveJumps(List<ICompileUnit> compileUnits, List<int> compileUnitLength)
        {
            var errors = false;
            var multiplieLabelNames = new List<string>();
            if (compileUnits == null)
            {
                throw new ArgumentNullException("compileUnits");
            }

            if (compileUnitLength == null)
            {
                throw new ArgumentNullException("compileUnitLength");
            }

            var currentOffset = 0;
            var networkLength = 0;
            for (var networkIndex = 0; networkIndex < compileUnits.Count; networkIndex++)
            {
                var currentCompileUnit = (ICompileUnitInternal)compileUnits[networkIndex];
                foreach (LabelOffset jump in currentCompileUnit.Jumps)
                {
                    // we have to check, whether the jump is an index jump
                    // the index jumps get implicitly resoved at runtime
                    if (Mc7[currentOffset + jump.Offset] == JumpIndexInstructionByte1 &&
                        Mc7[currentOffset + jump.Offset + 1] == JumpIndexInstructionByte2)
                    {
                        continue;
                    }

                    var currLblName = jump;
                    var labelIdent = IdentManager.Get(currLblName.RefId);
                    // Once a label is known to have several definitions, later jumps to it are
                    // skipped. This keeps the same multiple-definition errors from being logged
                    // again.
                    if (labelIdent != null && multiplieLabelNames.Contains(labelIdent.Name))
                    {
                        continue;
                    }

                    string multipleNamePos;
                    var indexOfDefinition = ResolveJump(currentCompileUnit, jump, out multipleNamePos);
                    if (indexOfDefinition == MultipleLabel)
                    {
                        errors = true;
                        multiplieLabelNames.Add(multipleNamePos);
                        continue;
                    }

                    if (indexOfDefinition < 0)
                    {
                        errors = true;
                        continue;
                    }

                    // resolve the jump
                    // address of the jump instruction
                    var jumpAbs = currentOffset + jump.Offset;
                    // offset of the jump = address of the jump-destination - address of the jump instruction
                    var diffOfJump = indexOfDefinition - jumpAbs;
                    // the jump offset is counted in words
                    diffOfJump /= 2;
                    // The 16-bit word distance goes into the two bytes after the instruction's
                    // first two, high byte first. This is the reverse of the low-byte-first order
                    // used throughout AddInfo.
                    Mc7[jumpAbs + 2] = (byte) (diffOfJump >> 8);
                    Mc7[jumpAbs + 3] = (byte) diffOfJump;
                }

                // calculate address offset for the debugging information
                CompileUnitDebugInfoAddressOffsetCalculation(currentCompileUnit, currentOffset);

                // get next networkLength
                if (!GetNetworkLengthFromArray(compileUnitLength.ToArray(), networkIndex, out networkLength))
                {
                    return true;
                }

                // Networks are laid out back to back, so each network starts at the sum of the
                // lengths before it.
                currentOffset += networkLength;
            }

            return errors;
        }

        protected virtual int GetIndexOfCompileUnit( ICompileUnit compileUnit )
        {
           return CodeBlock.CompileUnits.IndexOf(compileUnit);
        }


        protected void CleanBeforeUpdate()
        {
            AsSsb = null;
            Mc7 = null;
            AddInfo = null;

            ((IDebugInfoXmlAccess)CodeBlock.DebugBlockInformation).Reset();
        }

        /// <summary>
        /// Returns true if the code of a block compiler base should reset debug information.
        /// Returns false if the children of an aggregated block are reset independently.
        /// </summary>
        protected virtual bool IsDebugInformationStorageResetRequired()
        {
            return true;
        }

        /// <summary>
        /// Resolves a jump and logs an error if the jump is invalid.
        /// </summary>
        /// <param name="jumpUnit">the jump unit the jump is inside of. (for error messages)</param>
        /// <param name="jumpOffset">The jump offset meta data of this jump.</param>
        /// <param name="multipleLabelName">The label name of the label that had different definitions.</param>
        /// <returns>index of the jump destination. (-2 if there were multiple definitions)</returns>
        private int ResolveJump(ICompileUnit jumpUnit, LabelOffset jumpOffset, out string multipleLabelName)
        {
            multipleLabelName = string.Empty;

            // refer to curr definition
            var indexOfDefinition = InvalidIndex;

            // With no label definitions in the block, every jump reports a missing definition.
            // Their names fall back to "???" when the ident is unknown.
            if (CodeBlock.Definitions.Count == 0)
            {
                jumpUnit.LogMessage("FeedbackBlocklogic",
                    "BL_LABEL_MISSING_DEFINITION",
                    DisplayStrategy.Panelview,
                    jumpOffset.Uid,
                    GetIndexOfCompileUnit(jumpUnit) + 1,
                    IdentManager.Get(jumpOffset.RefId) != null ? "\"" + IdentManager.Get(jumpOffset.RefId).Name + "\"" : "???");
                return InvalidIndex;
            }

            var definitionOffset = default(LabelOffset);
            var multipleIndex = 0;
            // This array is sized for the worst case, where every definition matches this label.
            // It collects the indexes of all matching definitions.
            var multipleDefinitions = new int[CodeBlock.Definitions.Count];
            for (var definitionIndex = 0; definitionIndex < CodeBlock.Definitions.Count; definitionIndex++)
            {
                definitionOffset = CodeBlock.Definitions[definitionIndex];
                if (definitionOffset.RefId != jumpOffset.RefId)
                {
                    continue;
                }

                multipleDefinitions[multipleIndex] = definitionIndex;
                multipleIndex++;
            }

            if (multipleIndex == 0)
            {
                jumpUnit.LogMessage("FeedbackBlocklogic",
                    "BL_LABEL_MISSING_DEFINITION",
                    DisplayStrategy.Panelview,
                    jumpOffset.Uid,
                    GetIndexOfCompileUnit(jumpUnit) + 1,
                    IdentManager.Get(jumpOffset.RefId) != null ? "\"" + IdentManager.Get(jumpOffset.RefId).Name + "\"" : "???");
                return InvalidIndex;
            }

            if (multipleIndex > 1)
            {
                var logValues = new object[1];
                var labelIdent = IdentManager.Get(jumpOffset.RefId);
                if (labelIdent != null)
                {
                    logValues[0] = "\"" + labelIdent.Name + "\"";
                    multipleLabelName = labelIdent.Name;
                }
                else
                {
                    logValues[0] = "???";
                    multipleLabelName = "???";
                }

                // An error is logged at each conflicting definition site, not at the jump.
                for (var definitionIndex = 0; definitionIndex < multipleIndex; definitionIndex++)
                {
                    definitionOffset = CodeBlock.Definitions[multipleDefinitions[definitionIndex]];
                    jumpUnit.LogMessage("FeedbackBlocklogic",
                        "BL_LABEL_MULTIPLE_DEFINITION",
                        DisplayStrategy.Panelview,
                        definitionOffset.Uid,
                        logValues);
                }

                return MultipleLabel;
            }

            definitionOffset = CodeBlock.Definitions[multipleDefinitions[0]];

            // A definition in a network that can't be found gives InvalidIndex. No message is
            // logged here.
            var network = CodeBlock.CompileUnits.TryGetCompileUnit(definitionOffset.NetId);
            if (network == null)
            {
                return InvalidIndex;
            }

            var networkIndex = GetIndexOfCompileUnit(network);
            if (networkIndex >= 0)
            {
                var networkOffset = 0;
                for (var iNetwork = 0; iNetwork < networkIndex; iNetwork++)
                {
                    // This reads the network length table that FillAdditionalInfo wrote, so
                    // ResolveJumps must run after it. The table holds each length as two bytes,
                    // low byte first, starting right after the two-byte network count.
                    int networkLength = AddInfo[NumberOfNetworksSize + iNetwork * 2];
                    networkLength |= AddInfo[NumberOfNetworksSize + iNetwork * 2 + 1] << 8;
                    networkOffset += networkLength;
                }

                // This is the byte offset of the label from the block start: the lengths of the
                // earlier networks plus the label's offset in its own network. If the network has
                // no index, the result stays InvalidIndex.
                indexOfDefinition = networkOffset + definitionOffset.Offset;
            }

            return indexOfDefinition;
        }


        private void ResetDebugInformationStorage()
        {
            // The block-level storage is reset only when it holds data. Each network's debug unit
            // is fetched without creating one, so null is skipped.
            if (!((IDebugInfoXmlAccess)CodeBlock.DebugBlockInformation).IsEmpty)
            {
                ((IDebugInfoXmlAccess)CodeBlock.DebugBlockInformation).Reset();
            }

            foreach (var compileUnit in CodeBlock.CompileUnits)
            {
                var ccdEval = compileUnit.GetDebugUnitInformation(false);
                if (ccdEval != null && !((IDebugInfoXmlAccess)ccdEval).IsEmpty)
                {
                    ((IDebugInfoXmlAccess)ccdEval).Reset();
                }
            }
        }
    }

    public abstract class
        WelratorClassicMultiNetworkBlockCompilerBase : WelratorClassicBlockCompilerBase
    {
    }
}

/*
 * Builds and finishes the global correction data block of a code block. It reuses the block's
 * existing correction DB or creates a GlobalCorrection system DB with a pattern-based name, then
 * registers the DB as used in the F-program. In one edit session it adds hidden InOut arrays: a
 * DINT matrix of calls by group elements, a DB-entry and a value array for each enabled jump-label
 * correction link, and a binary array per array reference. Offsets are then calculated, and a
 * failure throws a FailsafeUserException that names the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class GlobalFProgramContextDataBlockCreator : IGlobalFProgramContextDataBlockCreator {
        private readonly IBlockGenerationService m_BlockGenerationService;
        private readonly ICompilerFlagService m_CompilerFlagService;

        public GlobalFProgramContextDataBlockCreator(IBlockGenerationService blockGenerationService, ICompilerFlagService compilerFlagService) {
            // Both services are required, and a null argument throws ArgumentNullException at
            // construction.
            m_BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException(nameof(blockGenerationService));
            m_CompilerFlagService = compilerFlagService ?? throw new ArgumentNullException(nameof(compilerFlagService));
        }

        public IFDataBlock GetOrCreateAndFinishCorrectionDataBlock(IGlobalFProgramBlockContext blockContext) {
            // The block context must belong to an IFCodeBlock; any other block type fails this
            // cast.
            IFCodeBlock codeBlock = (IFCodeBlock)blockContext.BlockContextGroup.Block.Block;
            IFDataBlock correctionDataBlock = GetOrCreateGlobalContextCorrectionBlock(codeBlock);
            m_CompilerFlagService.RegisterSetUsedInFProgram(correctionDataBlock);
            AddMembers(correctionDataBlock, blockContext);
            // The calculation message is discarded. The user error names the plain block when the
            // code block is a coded block with a plain counterpart, otherwise the code block
            // itself.
            if (!correctionDataBlock.BlockInterface.TryCalculateOffsets(out MultiLanguageString _)) {
                IFCodedBlock codedBlock = codeBlock.FBlockExtension as IFCodedBlock;
                string name = codedBlock != null && codedBlock.HasPlainBlock ? codedBlock.PlainBlock.Name : codeBlock.Name;
                throw new FailsafeUserException("Compiler", FeedbackMessage.BlockInterfaceTooBig, (MultilingualText)name);
            }
            return correctionDataBlock;
        }

        private IFDataBlock GetOrCreateGlobalContextCorrectionBlock(IFCodeBlock codeBlock) {
            // A correction DB that already exists is kept, and only its members are added again
            // below.
            if (!codeBlock.HasGlobalContextCorrectionBlock) {
                codeBlock.GlobalContextCorrectionBlock = (IFDataBlock)m_BlockGenerationService.CreateSystemDB(codeBlock.FCpu.FailsafeProgram, SystemDBType.GlobalCorrection, codeBlock, GetContextBlockName(codeBlock));
            }
            return codeBlock.GlobalContextCorrectionBlock;
        }

        private string GetContextBlockName(IFCodeBlock codeBlock) {
            // A formatted name longer than 128 characters falls back to the absolute name, which
            // is not length-checked again.
            string name = string.Format(CodedProtectionId.GlobalContextDbPattern, codeBlock.Name);
            if (name.Length > 128) {
                name = string.Format(CodedProtectionId.GlobalContextDbPattern, codeBlock.BlockAbsoluteName);
            }
            return name;
        }

        private void AddMembers(IFDataBlock db, IGlobalFProgramBlockContext blockContext) {
            // All three member groups go through one session, which is disposed before the caller
            // calculates offsets.
            using (ICompileInterfaceEditSession editSession = db.CompileInterface.CreateEditSession()) {
                AddGctxDIntMember(blockContext, editSession);
                AddMembersForJumpLabel(editSession, blockContext);
                AddBSignatureArraysForArrayReferences(editSession, blockContext);
            }
        }

        private void AddGctxDIntMember(IGlobalFProgramBlockContext blockContext, ICompileInterfaceEditSession editSession) {
            // Example: 3 normalised call elements and 2 group elements give bounds [0..2, 0..1],
            // which is 6 DINTs.
            var bounds = new[] {
                new ArrayBounds(0, Convert.ToInt32(blockContext.CallContexts.NormalizedArrayElementCount - 1)),
                new ArrayBounds(0, Convert.ToInt32(blockContext.BlockContextGroup.NormalizedArrayElementCount - 1))
            };
            editSession.GetOrCreate(VariableDefinition.CreateUserHiddenArray(CodedProtectionId.GlobalContextDIntCorrectionVariableName, TypeClass.DINT, bounds, Section.InOut));
        }

        private void AddMembersForJumpLabel(ICompileInterfaceEditSession editSession, IGlobalFProgramBlockContext blockContext) {
            // Only the jump-label links of the first call with global context are used, and no
            // such call means no jump-label members.
            IGlobalFProgramCallLink firstGlobalCallLink = blockContext.CallContexts.CallsWithGlobalContext.FirstOrDefault();
            if (firstGlobalCallLink != null) {
                foreach (IGlobalFProgramJumpLabelCorrectionLink correctionLink in firstGlobalCallLink.CalledContext.GlobalJumpLabelCorrectionLinks) {
                    // A link gets both arrays only if at least one of its member entries is
                    // enabled.
                    if (correctionLink.CorrectionDataMemberEntries.Any(t => t.IsEnabled)) {
                        AddMemberForDbEntries(editSession, correctionLink.CorrectionBlockNumberIndex, blockContext.CallContexts.NormalizedArrayElementCount, correctionLink.CorrectionDataBlockEntries);
                        AddMemberForValues(editSession, correctionLink.CorrectionBlockNumberIndex, blockContext.CallContexts.NormalizedArrayElementCount, correctionLink.CorrectionDataMemberEntries);
                    }
                }
            }
        }

        /// <summary>
        /// Each enabled entry holds 4 DINTs. Example: callCount 2 with 3 enabled DB entries gives
        /// [0..1, 0..2, 0..3], which is 24 DINTs. A callCount of 0 makes the UInt32 subtraction
        /// overflow, and either that subtraction or Convert.ToInt32 then throws OverflowException.
        /// </summary>
        private void AddMemberForDbEntries(ICompileInterfaceEditSession editSession, UInt32 correctionBlockNumber, UInt32 callCount, IEnumerable<ICorrectionDataBlockEntry> correctionDataBlockEntries) {
            var bounds = new[] {
                new ArrayBounds(0, Convert.ToInt32(callCount - 1)),
                new ArrayBounds(0, correctionDataBlockEntries.Count(t => t.IsEnabled) - 1),
                new ArrayBounds(0, 3)
            };
            // The name is keyed by the correction block number index, so each link gets its own
            // DB-entry array and value array.
            String name = CodedProtectionIdAccess.GetDbEntriesName(correctionBlockNumber);
            editSession.GetOrCreate(VariableDefinition.CreateUserHiddenArray(name, TypeClass.DINT, bounds, Section.InOut));
        }

        /// <summary>
        /// The value array mirrors the DB-entry array, but its middle dimension counts enabled
        /// member entries.
        /// </summary>
        private void AddMemberForValues(ICompileInterfaceEditSession editSession, UInt32 correctionBlockNumber, UInt32 callCount, IEnumerable<ICorrectionDataMemberEntry> correctionDataMemberEntries) {
            var bounds = new[] {
                new ArrayBounds(0, Convert.ToInt32(callCount - 1)),
                new ArrayBounds(0, correctionDataMemberEntries.Count(t => t.IsEnabled) - 1),
                new ArrayBounds(0, 3)
            };
            String name = CodedProtectionIdAccess.GetDbValuesName(correctionBlockNumber);
            editSession.GetOrCreate(VariableDefinition.CreateUserHiddenArray(name, TypeClass.DINT, bounds, Section.InOut));
        }

        private void AddBSignatureArraysForArrayReferences(ICompileInterfaceEditSession editSession, IGlobalFProgramBlockContext blockContext) {
            // Array references are collected across all call contexts of the block. Each array is
            // named by its identificator and copies its bounds from the referenced array's
            // interface member.
            foreach (IArrayReferenceGlobalFProgramContext arrayReferenceGlobalFProgramContext in blockContext.CallContexts.SelectMany(t => t.ArrayReferenceGlobalFProgramContexts)) {
                editSession.GetOrCreate(VariableDefinition.CreateUserHiddenArray(arrayReferenceGlobalFProgramContext.ArrayIdentificator, TypeClass.BINARY, ArrayBounds.GetArrayBounds(arrayReferenceGlobalFProgramContext.Array.CompileIntefaceMember), Section.InOut));
            }
        }
    }
}

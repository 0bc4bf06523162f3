/*
 * Builds the MC7plus statement sequence through which an instruction copies the name held at its
 * parent code block's BlockNameOffset into the WSTRING given as its second actual value, with the
 * count steered by its first actual value. It also writes block names into the immediate long
 * table of a block's loadable binary. GenerateMC7p needs BlockNameOffset to be set before it runs
 * and throws otherwise, while PatchBlockNameToImmediateLongTable simply skips a block without an
 * offset. Both halves key on the same offset: the emitted code addresses the block's area at that
 * offset and sixteen bit positions past it, and the patch routine reads a 16-bit count at that
 * byte offset of the table before overwriting the slot.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Instruction compiler that emits MC7plus statements for the name copy and carries the static
    /// helpers that patch names into a block's binary once its loadable binary is valid.
    /// </summary>
    internal class GetBlockName : BaseInstruction
    {
        internal GetBlockName(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Appends statements to instructionCompilerStatementList in a fixed order. Four labels are
        /// created through the parent's ident factory and each is only jumped to forward, so every
        /// Goto is added before the Label statement it names, and each Label is added exactly once.
        /// The count ends up in the temp UINT keyed by ActualValues[0]'s UId (refLen), which then
        /// feeds the string moves into ActualValues[1].
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // With a parent that is not an IPlusCodeBlock the "as" gives null and the next line
            // throws.
            IPlusCodeBlock plusCodeBlockParent = CompileUnit.Parent as IPlusCodeBlock;
            // The offset is a byte offset of the name slot, and a negative value means no slot has
            // been assigned.
            int blockNameOffset = ((ICodeBlockInternal)plusCodeBlockParent).BlockNameOffset;
            if (blockNameOffset < 0)
            {
                throw new BlockLogicException(@"Blockname must already be initialized in precompile.");
            }

            // Area chosen from the parent's block type; both native accesses below use it.
            var targetArea = PlusExpandUtilities.BlockTypeToMC7PlusArea(plusCodeBlockParent.Blocktype, true);
            // The byte offset is multiplied by eight, so an offset of 40 gives 320 here and 336
            // for the second access, which begins two bytes further on.
            var lenAddress = ((INativeIdentFactoryInternal)(plusCodeBlockParent.IdentManager as IIdentManager).IdentFactory).CreateNativeAreaAccess(
                targetArea,
                (uint)(blockNameOffset * 8),
                129);

            // Pairs the access at the start of the slot with the destination operand's UId,
            // ActualValues[1].
            IReference refLenAddress = new InstructionCompilerReference(
                ActualValues[1].UId,
                lenAddress);

            // Temp UINT keyed by ActualValues[0]'s UId; every count computed below is written here
            // and later read by the string moves and compares.
            IReference refLen = new InstructionCompilerReference(
                CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.UINT),
                copyDebugRequest: false);

            // Temp BOOL keyed by the ENO UId; MoveWord stores into it mid-sequence and Save reads
            // it at the end, and the Save is emitted only when ENO is generated.
            IReference refENO_FALSE_Temp = new InstructionCompilerReference(
                CompilerTempIdentProvider.GetNativeRef(GetEnoUid(), TypeClass.BOOL),
                copyDebugRequest: false);

            var stringAddress = ((INativeIdentFactoryInternal)(plusCodeBlockParent.IdentManager as IIdentManager).IdentFactory).CreateNativeAreaAccess(
                targetArea,
                (uint)(blockNameOffset * 8 + 16),
                2);

            IReference refStringAddress = new InstructionCompilerReference(
                ActualValues[0].UId,
                stringAddress);

            // refLen2 and refLen4 are one and the same reference to ActualValues[1], and refLen3
            // refers to ActualValues[0].
            IReference refLen2 = new InstructionCompilerReference(ActualValues[1], copyDebugRequest: false);
            IReference refLen3 = new InstructionCompilerReference(ActualValues[0], copyDebugRequest: false);
            IReference refLen4 = refLen2;

            // These constants carry refLen3's UId and are typed INT, with values 0, -(0xffff - 1)
            // = -65534, 0xffff = 65535 and 0xffff - 1 = 65534; the character constant 0x2026 is a
            // DWORD temp carrying refLen2's UId.
            IReference refConstZeroInt = new InstructionCompilerReference(refLen3.UId, CreateTempConstantForNumber(0, TypeClass.INT));
            IReference refConstStringLenMinus2 = new InstructionCompilerReference(refLen3.UId, CreateTempConstantForNumber(-(0xffff - 1), TypeClass.INT));
            IReference refConstStringLen = new InstructionCompilerReference(refLen3.UId, CreateTempConstantForNumber(0xffff, TypeClass.INT));
            IReference refConstStringLenMinus1 = new InstructionCompilerReference(refLen3.UId, CreateTempConstantForNumber(0xffff - 1, TypeClass.INT));
            IReference refTempWChar2026 = new InstructionCompilerReference(refLen2.UId, CompilerTempIdentProvider.CreateTempConstant(0x2026, TypeClass.DWORD));

            IInstructionCompilerStatement statemen;
            // First branch: ActualValues[0] is compared with 0 and the negated conditional Goto
            // goes to jumpTarget1, so the statements up to the unconditional Goto to jumpTarget2
            // form the other arm.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Undefined;
            statemen.Types = new TypeClass[] { TypeClass.INT };
            statemen.AddReference(refLen3);
            statemen.AddReference(refConstZeroInt);
            instructionCompilerStatementList.Add(statemen);

            var jumpTarget1 = (CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.None) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Goto);
            statemen.Cond = true;
            statemen.Negated = true;
            statemen.AddReference(new InstructionCompilerReference(
                refLen3.UId,
                jumpTarget1));
            instructionCompilerStatementList.Add(statemen);


            // In this arm the Compare against -65534 is followed by conditional statements: a Move
            // of 65535 into refLen, a ShiftRightWord of refLen with refLen3 as the second operand,
            // and an And of refLen with itself.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Undefined;
            statemen.Types = new TypeClass[] { TypeClass.INT };
            statemen.AddReference(refLen3);
            statemen.AddReference(refConstStringLenMinus2);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.DWORD };
            statemen.AddReference(refLen);
            statemen.AddReference(refConstStringLen);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ShiftRightWord);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.UDINT, TypeClass.INT };
            statemen.AddReference(refLen);
            statemen.AddReference(refLen3);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.And);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.UDINT };
            statemen.AddReference(refLen);
            statemen.AddReference(refLen);
            instructionCompilerStatementList.Add(statemen);

            var jumpTarget2 = (CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.None) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel);

            // Unconditional jump past the jumpTarget1 arm so that both arms rejoin at jumpTarget2.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Goto);
            statemen.AddReference(new InstructionCompilerReference(
                refLen3.UId,
                jumpTarget2));
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            statemen.AddReference(new InstructionCompilerReference(
                refLen3.UId,
                jumpTarget1));
            instructionCompilerStatementList.Add(statemen);

            // The jumpTarget1 arm uses a Word compare against 65534 and then the same conditional
            // Move of 65535 and ShiftRightWord, without the And of the other arm.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Word;
            statemen.Types = new TypeClass[] { TypeClass.INT };
            statemen.AddReference(refLen3);
            statemen.AddReference(refConstStringLenMinus1);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.DWORD };
            statemen.AddReference(refLen);
            statemen.AddReference(refConstStringLen);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ShiftRightWord);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.UDINT, TypeClass.INT };
            statemen.AddReference(refLen);
            statemen.AddReference(refLen3);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            statemen.AddReference(new InstructionCompilerReference(
                refLen3.UId,
                jumpTarget2));
            instructionCompilerStatementList.Add(statemen);

            // After the join, refLen may be replaced by the destination operand twice: once after
            // an unsigned Compare of ActualValues[0] with 0, and once after a Word Compare of
            // refLen with refLen4.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.UInt;
            statemen.Types = new TypeClass[] { TypeClass.INT };
            statemen.AddReference(ActualValues[0]);
            statemen.AddReference(refConstZeroInt);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.DWORD };
            statemen.AddReference(refLen);
            statemen.AddReference(refLen4);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Word;
            statemen.Types = new TypeClass[] { TypeClass.UINT };
            statemen.AddReference(refLen);
            statemen.AddReference(refLen4);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
            statemen.Cond = true;
            statemen.Types = new TypeClass[] { TypeClass.DWORD };
            statemen.AddReference(refLen);
            statemen.AddReference(refLen4);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load);
            instructionCompilerStatementList.Add(statemen);

            // The MoveWord into the ENO temp sits after the join and before the second branch, so
            // both copy paths below share the stored value.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveWord);
            statemen.AddReference(refENO_FALSE_Temp);
            instructionCompilerStatementList.Add(statemen);

            // Second branch on the same test against 0: the negated conditional Goto leads to the
            // MoveWString path at jumpTarget3, and falling through leads to MoveWStringLen.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Undefined;
            statemen.Types = new TypeClass[] { TypeClass.INT };
            statemen.AddReference(refLen3);
            statemen.AddReference(refConstZeroInt);
            instructionCompilerStatementList.Add(statemen);

            var jumpTarget3 = (CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.None) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Goto);
            statemen.Cond = true;
            statemen.Negated = true;
            statemen.AddReference(new InstructionCompilerReference(
                refLen3.UId,
                jumpTarget3));
            instructionCompilerStatementList.Add(statemen);

            // The name-slot access (refLenAddress) is the source, refLen2 is the target and refLen
            // is the count operand.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveWStringLen);
            statemen.Cond = false;
            statemen.Eno = false;
            statemen.Types = new TypeClass[] { TypeClass.WSTRING, TypeClass.UINT };
            statemen.AddReference(refLen2);
            statemen.AddReference(refLenAddress);
            statemen.AddReference(refLen);
            instructionCompilerStatementList.Add(statemen);

            // refLen is compared with the two-byte access past the slot start, and under that
            // Compare AddInt is applied to the destination with the 0x2026 character and a UINT 1.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Undefined;
            statemen.Types = new TypeClass[] { TypeClass.UINT };
            statemen.AddReference(refLen);
            statemen.AddReference(refStringAddress);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AddInt);
            statemen.Cond = true;
            statemen.Eno = false;
            statemen.Types = new TypeClass[] { TypeClass.WSTRING, TypeClass.WCHAR, TypeClass.UINT };
            statemen.AddReference(refLen2);
            statemen.AddReference(refTempWChar2026);
            statemen.AddReference(new InstructionCompilerReference(refLen2.UId, CreateTempConstantForNumber(1, TypeClass.UINT)));
            instructionCompilerStatementList.Add(statemen);

            var jumpTarget4 = (CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.None) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel);

            // Skips the jumpTarget3 path; both paths end at jumpTarget4.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Goto);
            statemen.AddReference(new InstructionCompilerReference(
                refLen2.UId,
                jumpTarget4));
            instructionCompilerStatementList.Add(statemen);

            // This path is reached when the requested length is zero. The whole name is copied,
            // and the ellipsis is again written with a count of one character.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            statemen.AddReference(new InstructionCompilerReference(
                refLen2.UId,
                jumpTarget3));
            instructionCompilerStatementList.Add(statemen);

            // Same operands as the other path, with MoveWString in place of MoveWStringLen; the
            // trailing Compare and AddInt are repeated so that each path finishes with them.
            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveWString);
            statemen.Cond = false;
            statemen.Eno = false;
            statemen.Types = new TypeClass[] { TypeClass.WSTRING, TypeClass.UINT };
            statemen.AddReference(refLen2);
            statemen.AddReference(refLenAddress);
            statemen.AddReference(refLen);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
            statemen.Condition = Condition.Undefined;
            statemen.Types = new TypeClass[] { TypeClass.UINT };
            statemen.AddReference(refLen);
            statemen.AddReference(refStringAddress);
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AddInt);
            statemen.Cond = true;
            statemen.Eno = false;
            statemen.Types = new TypeClass[] { TypeClass.WSTRING, TypeClass.WCHAR, TypeClass.UINT };
            statemen.AddReference(refLen2);
            statemen.AddReference(refTempWChar2026);
            statemen.AddReference(new InstructionCompilerReference(refLen2.UId, CreateTempConstantForNumber(1, TypeClass.UINT)));
            instructionCompilerStatementList.Add(statemen);

            statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            statemen.AddReference(new InstructionCompilerReference(
                refLen2.UId,
                jumpTarget4));
            instructionCompilerStatementList.Add(statemen);

            // SetKBFlag is emitted only when the destination carries the KnowledgeBase debug
            // request, and it is typed with that operand's own type class; if the operand is not
            // an IOperand the "as" yields null and this line throws.
            if (ActualValues[1].DebugRequest == DebugRequestFlags.KnowledgeBase)
            {
                statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetKBFlag);
                statemen.Types = new TypeClass[]
                {
                    ((ActualValues[1].Operand as IOperand).Type.TypeClass)
                };
                statemen.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(statemen);
            }

            // The ENO temp is saved when ENO is requested either explicitly or automatically;
            // otherwise the value stored by MoveWord is not used.
            if (GenerateEno || AutomaticalENOGeneration)
            {
                statemen = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Save);
                statemen.AddReference(refENO_FALSE_Temp);
                instructionCompilerStatementList.Add(statemen);
            }

            // Runs after every statement above has been added, so it sees the complete list.
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

        }

        /// <summary>
        /// A negative offset means there is nothing to patch, so this returns quietly instead of
        /// throwing as GenerateMC7p does. Otherwise a one-entry map from the offset to
        /// plusCodeBlock.Name is passed to the general routine.
        /// </summary>
        internal static void PatchBlockNameToImmediateLongTable(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusCodeBlock plusCodeBlock)
        {
            int blockNameOffset = ((ICodeBlockInternal)plusCodeBlock).BlockNameOffset;
            if (blockNameOffset < 0)
            {
                return;
            }

            var dictBlockNameOffsetToName = new PEDictionary<int, string> {
                { blockNameOffset, plusCodeBlock.Name },
            };

            PatchkNamesInImmediateLongTable(plusCodeBlock, dictBlockNameOffsetToName);
        }

        /// <summary>
        /// Patches the given names into the immediate long table of the loaded KHP image.
        /// </summary>
        internal static void PatchkNamesInImmediateLongTable(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusCodeBlock plusCodeBlock, IEnumerable<KeyValuePair<int, string>> mapOffsetsName)
        {
            // The explicit cast throws InvalidCastException if the binary lacks the internal
            // interface, and an invalid binary raises BlockLogicException naming the block.
            var loadableBinary = plusCodeBlock.LoadableBinary;
            var plusBinaryBlock4Patch = (IPlusLoadableCodeBlockBinaryInternal)loadableBinary;
            if (!((IBaseLoadableBinary)plusBinaryBlock4Patch).IsValid)
            {
                throw new BlockLogicException("Update KHP block - invalid loadableBinary for " + plusCodeBlock.Name);
            }

            // The byte order comes from the PLC's TIS attributes and governs both the count that
            // is read and the bytes that are written.
            bool littleEndian = plusCodeBlock.PLC.MDD.TisAttributes.LittleEndian;
            byte[] immediateLongTable = plusBinaryBlock4Patch.ImmediateLongTable;

            // Entries are written in enumeration order, so a later entry with the same offset
            // overwrites an earlier one.
            foreach (var kvpName in mapOffsetsName) {
                var blockNameOffset = kvpName.Key;

                // Reads the 16-bit count at the offset: bytes 0x05, 0x00 give 5 when little-endian
                // and 1280 when big-endian. An offset at the last byte of the table or beyond
                // throws IndexOutOfRangeException.
                int nameLenInImmediateLongTable = littleEndian
                    ? immediateLongTable[blockNameOffset] + (immediateLongTable[blockNameOffset + 1] << 8)
                    : (immediateLongTable[blockNameOffset] << 8) + immediateLongTable[blockNameOffset + 1];

                // GetWStringBytes receives the name together with that count. Its whole result is
                // copied starting at the offset itself, so the write begins on the count bytes,
                // and Array.Copy throws ArgumentException if the write would run past the end of
                // the table.
                byte[] nameContentInUnicode = GetWStringBytes(kvpName.Value, littleEndian, nameLenInImmediateLongTable);
                System.Array.Copy(nameContentInUnicode, 0, immediateLongTable, blockNameOffset, nameContentInUnicode.Length);
            }

            // The array is changed in place and then assigned back, so the patch takes effect even
            // if the getter returned a separate array.
            plusBinaryBlock4Patch.ImmediateLongTable = immediateLongTable;
        }
    }
}

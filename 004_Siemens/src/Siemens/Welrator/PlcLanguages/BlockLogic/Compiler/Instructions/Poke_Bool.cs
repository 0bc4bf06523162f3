/*
 * Emits the statement sequence that writes one BOOL source value into a single bit addressed by
 * area, DB number, byte offset and bit offset. After converting the inputs, it emits an ADI
 * statement over the bit offset and range checks the byte offset against PokeQ. It then converts
 * the INT bit offset to DWORD and builds a BOOL granted pointer from both offsets. A conditional
 * MOV stores the source through that pointer, and the closing DEREF_LABEL places the label that
 * the range-error jump targets.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExternCodeGen = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Mirrors Peek_Bool with the data flow reversed: the pointer is the MOV destination and PokeQ
    /// replaces PeekQ.
    /// </summary>
    internal class Poke_Bool : PeekPokeBase
    {
        /// <summary>
        /// Default constructor.
        /// Initializes the base instruction dependency.
        /// </summary>
        /// <param name="dependency">Instruction dependency.</param>
        internal Poke_Bool(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generates the MC7p statements for this instruction.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The List of IInstructionCompilerStatements.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement iinsns;

            // Get the actual parameters
            IReference aP = ActualValues[0];
            IReference dbnoAP = ConvertDBNumberIfNeeded(ActualValues[1]);
            IReference byteoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[2], TypeClass.DWORD);     // DWORD is the expected type to give a proper range check message in the simulator.
            // The bit offset is converted to INT, which is the type of the ADI statement and the
            // source type of the later DWORD conversion.
            IReference bitoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[3], TypeClass.INT);
            IReference srcAP = ActualValues[4];

            // Nothing will be switched off/on in the instruction, so time consuming original MC7+ statements does not need to be recorded
            bool useVirtualNativesOld = this.CompilerTempIdentProvider.UseVirtualNatives;
            // Restored before the MOV, so the assignment and label statements are created under
            // the caller's setting.
            this.CompilerTempIdentProvider.UseVirtualNatives = false;

            // compute dword POL: POL.byteoffset = legacy.byteoffset + legacy.bitoffset DIV 8
            // Get: byteoffsetPOL

            // Constant value for POL mask
            IIdent iIdent = CreateTempConstantForNumber((long)65535, TypeClass.DWORD);
            IReference rPOLMask = new InstructionCompilerReference(0, iIdent);            

            // INSERT OPU ADI #bitoffset
            ExternCodeGen.PlusOperator plusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ADI_EN;
            // GenerateEn selects ADI; otherwise ADI_EN is used.
            if (GenerateEn)
            {
                plusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ADI;
            }

            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOp);
            iinsns.Types = new TypeClass[] { TypeClass.INT };
            iinsns.AddReference(this.IrC0);
            iinsns.AddReference(bitoffsetAP);
            iinsns.AddReference(this.IrC7);
            instructionCompilerStatementList.Add(iinsns);

            IReference byteoffsetPOL = null;
            // Yields byteoffsetPOL, the only input of CommonByteOffsetGenerate below.
            CommonRangeCheck(instructionCompilerStatementList, byteoffsetAP, aP, dbnoAP, false, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.PokeQ, true,
                out byteoffsetPOL);
            
            IReference rangeErrorJumpLabel = GenJumpOnRangeError(instructionCompilerStatementList);

            IReference aPOLIdRef = new InstructionCompilerReference(aP, false);
            IReference DBNoPOLIdRef = new InstructionCompilerReference(dbnoAP, false);
            IReference bitoffsetPOLIdRef = new InstructionCompilerReference(bitoffsetAP, false);

            // This DWORD native is keyed to the bit offset's UId. GenerateMacroConvert fills it
            // from the INT bit offset, and it is then passed as the bit part of the granted
            // pointer.
            IReference byteOffsetPOLMin = this.CompilerTempIdentProvider.GetNativeRef(bitoffsetAP.UId, TypeClass.DWORD);
            GenerateMacroConvert(instructionCompilerStatementList, TypeClass.DWORD, TypeClass.INT, byteOffsetPOLMin, bitoffsetPOLIdRef, false);

            IReference grantedPtrByteOffset = CommonByteOffsetGenerate(instructionCompilerStatementList, byteoffsetPOL);

            // Takes the same argument shape as in Peek_Bool, but with PokeQ and true as the
            // second-to-last argument.
            IReference grantedPtrRef = GetGrantedPtrBitOffset(
                instructionCompilerStatementList,
                TypeClass.BOOL,
                aPOLIdRef,
                DBNoPOLIdRef,
                grantedPtrByteOffset,
                byteOffsetPOLMin,
                Lang.IdentManager.DOLExternal.Ident.OperandRange.PokeQ,
                true,
                true);

            this.CompilerTempIdentProvider.UseVirtualNatives = useVirtualNativesOld;

            // Generate V-adapting OPUs for assigment            
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.MOV);
            // The granted pointer is the destination and srcAP the source, the reverse order of
            // the read in Peek_Bool.
            iinsns.Cond = true;
            iinsns.AddReference(grantedPtrRef);
            iinsns.AddReference(srcAP);
            instructionCompilerStatementList.Add(iinsns);

            // INSERT OPU Deref label
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.DEREF_LABEL);
            // Placed after the MOV, which lies between the range-error jump and this label.
            iinsns.AddReference(rangeErrorJumpLabel);
            instructionCompilerStatementList.Add(iinsns);  
        }
    }
}

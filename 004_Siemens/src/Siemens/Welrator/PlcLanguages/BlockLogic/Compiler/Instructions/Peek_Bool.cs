using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExternCodeGen = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Reads one bit at a computed area, data block, byte and bit offset and moves it into the
    /// destination. ActualValues order is area, DB number, byte offset, bit offset, destination.
    /// </summary>
    internal class Peek_Bool : PeekPokeBase
    {
        /// <summary>
        /// Default constructor.
        /// Initializes the base instruction dependency.
        /// </summary>
        /// <param name="dependency">Instruction dependency.</param>
        internal Peek_Bool(BaseInstructionDependency dependency) : base(dependency)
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
            // The byte offset is widened to DWORD before the range check, so it uses the same
            // width as the DWORD offsets built later.
            IReference byteoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[2], TypeClass.DWORD);     // DWORD is the expected type to give a proper range check message in the simulator.
            IReference bitoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[3], TypeClass.INT);
            IReference destAP = ActualValues[4];

            // Nothing will be switched off/on in the instruction, so time consuming original MC7+ statements does not need to be recorded
            bool useVirtualNativesOld = this.CompilerTempIdentProvider.UseVirtualNatives;
            // Virtual natives stay off until the address temporaries are built. The previous
            // setting is restored once the granted pointer exists and before the final move.
            this.CompilerTempIdentProvider.UseVirtualNatives = false;

            // compute dword POL: POL.byteoffset = legacy.byteoffset + legacy.bitoffset DIV 8
            // Get: byteoffsetPOL

            ExternCodeGen.PlusOperator plusOp = ExternCodeGen.PlusOperator.ADI_EN;
            // The plain ADI is chosen when an EN input is generated, and the _EN variant when it
            // is not.
            if (GenerateEn)
            {
                plusOp = ExternCodeGen.PlusOperator.ADI;
            }

            // This compares the bit offset against the bounds 0 and 7, in INT. It is emitted
            // before CommonRangeCheck so the range error jump below also covers a bit offset
            // outside 0..7.
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOp);
            iinsns.Types = new TypeClass[] { TypeClass.INT };
            iinsns.AddReference(this.IrC0);
            iinsns.AddReference(bitoffsetAP);
            iinsns.AddReference(this.IrC7);
            instructionCompilerStatementList.Add(iinsns);

            IReference byteoffsetPOL = null;
            // PeekQ marks this as a read. The returned byte offset is the one used to build the
            // granted pointer.
            CommonRangeCheck(instructionCompilerStatementList, byteoffsetAP, aP, dbnoAP, false, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.PeekQ, true,
                out byteoffsetPOL);

            // Get destination reference
            IReference destIInsnsRef = new InstructionCompilerReference(destAP, false);

            // INSERT OPU LAR1  AR1
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.LAR1);
            // AR1 is loaded from the destination reference before the range error jump, so this
            // load also happens when the jump is taken.
            iinsns.AddReference(destIInsnsRef);
            instructionCompilerStatementList.Add(iinsns);

            // Check for range error
            IReference rangeErrorJumpLabel = GenJumpOnRangeError(instructionCompilerStatementList);

            // Convert a, to POL areaId and double-word POL offset:
            IReference aPIdRef = new InstructionCompilerReference(aP, false);
            IReference DBNoPIdRef = new InstructionCompilerReference(dbnoAP, false);
            IReference bitoffsetPOLIdRef = new InstructionCompilerReference(bitoffsetAP, false);

            // The temporary is keyed on the bit offset's UId and widened to DWORD, so it can be
            // combined with the DWORD byte offset into a bit address.
            IReference byteOffsetPOLMin = this.CompilerTempIdentProvider.GetNativeRef(bitoffsetAP.UId, TypeClass.DWORD);
            GenerateMacroConvert(instructionCompilerStatementList, TypeClass.DWORD, TypeClass.INT, byteOffsetPOLMin, bitoffsetPOLIdRef, false);

            IReference grantedPtrByteOffset = CommonByteOffsetGenerate(instructionCompilerStatementList, byteoffsetPOL);

            // The bit offset is passed separately from the byte offset, so the pointer addresses a
            // single BOOL inside the byte.
            IReference aInPOL = GetGrantedPtrBitOffset(
                instructionCompilerStatementList,
                TypeClass.BOOL,
                aPIdRef,
                DBNoPIdRef,
                grantedPtrByteOffset,
                byteOffsetPOLMin,
                Lang.IdentManager.DOLExternal.Ident.OperandRange.PeekQ,
                false,
                true);

            // The previous provider setting is restored here, so the final move and label are
            // built under the caller's setting.
            this.CompilerTempIdentProvider.UseVirtualNatives = useVirtualNativesOld;

            // Assign the bit to the destination
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.MOV);
            // The move is conditional. When a range error occurs, control jumps past it to the
            // label below and the destination is not written.
            iinsns.Cond = true;
            iinsns.AddReference(destAP);
            iinsns.AddReference(aInPOL);
            instructionCompilerStatementList.Add(iinsns);

            // INSERT OPU Deref label

            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.DEREF_LABEL);
            // This is the target of the range error jump. It must come after the move so that an
            // out-of-range access skips it.
            iinsns.AddReference(rangeErrorJumpLabel);
            instructionCompilerStatementList.Add(iinsns);
        }
    }
}

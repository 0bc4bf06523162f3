/*
 * Emits the statement sequence that copies count bytes from a source given by area, DB number and
 * byte offset to a destination given the same way. After converting the inputs, it emits a GT
 * check on the count, range checks both offsets, shifts each byte offset left by 3 into a bit
 * offset and builds a granted pointer with the count for each side. An FC statement then takes the
 * destination pointer, the source pointer and the count. The final DEREF_LABEL places the shared
 * range-error label, and UseVirtualNatives stays off until the very end.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExternCodeGen = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implementation of POKE_BLK logic instruction.<br/>
    /// 
    /// Copies a number of bytes from a source memory area to a destination memory area.<br/>
    /// Parameters:
    /// - area, dbno, byteoffset : source
    /// - area_dest, dbno_dest, byteoffset_dest : destination
    /// - count : number of bytes to copy
    /// </summary>
    internal class Poke_Blk : PeekPokeBase
    {
        /// <summary>
        /// Default constructor.
        /// Initializes the base instruction dependency.
        /// </summary>
        /// <param name="dependency">Instruction dependency.</param>
        internal Poke_Blk(BaseInstructionDependency dependency) : base(dependency)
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
            // ActualValues has a fixed index order: 0 to 2 describe the source, 3 to 5 the
            // destination and 6 the count.
            IReference dbnoAP = ConvertDBNumberIfNeeded(ActualValues[1]);
            IReference byteoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[2], TypeClass.DWORD);     // DWORD is the expected type to give a proper range check message in the simulator.
            IReference destAP = ActualValues[3];
            IReference destdbnoAP = ConvertDBNumberIfNeeded(ActualValues[4]);
            IReference destbyteoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[5], TypeClass.DWORD);     // DWORD is the expected type to give a proper range check message in the simulator.
            // The count is converted to DWORD so that it matches the DWORD type given to the GT
            // check below.
            IReference countAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[6], TypeClass.DWORD);
            // Nothing will be switched off/on in the instruction, so time consuming original MC7+ statements does not need to be recorded
            bool useVirtualNativesOld = this.CompilerTempIdentProvider.UseVirtualNatives;
            // The old value is restored only after the DEREF_LABEL statement, so every temporary
            // created in this method sees false.
            this.CompilerTempIdentProvider.UseVirtualNatives = false;

            bool optimizeByte = false;

            // Check the count against zero
            ExternCodeGen.PlusOperator plusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AUF_EN;
            // GenerateEn selects AUF; otherwise AUF_EN is used.
            if (GenerateEn)
            {
                plusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AUF;
            }

            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOp);
            iinsns.Condition = PLInterface.Condition.GT;
            iinsns.Types = new TypeClass[] { TypeClass.DWORD };
            iinsns.AddReference(countAP);
            iinsns.AddReference(IrC0);
            instructionCompilerStatementList.Add(iinsns);

            IReference byteoffsetPOL = null;
            IReference byteoffsetPOLDest = null;
            // Source and destination are checked separately, the source against PeekQ and the
            // destination against PokeQ. Each call yields the offset reference that
            // GenByteToBitOffset shifts later.
            CommonRangeCheck(instructionCompilerStatementList, byteoffsetAP, aP, dbnoAP, false, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.PeekQ, false, out byteoffsetPOL);
            CommonRangeCheck(instructionCompilerStatementList, destbyteoffsetAP, destAP, destdbnoAP, false, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.PokeQ, false, out byteoffsetPOLDest);

            // One label serves the whole method: both GenJumpToLabelOnRangeError calls target it,
            // and the closing DEREF_LABEL statement places it.
            IReference rangeErrorJumpLabel = GenJumpOnRangeError(instructionCompilerStatementList);

            // These wrappers are built around the already converted actual values, so the pointer
            // builders see the converted DB numbers and count.
            IReference aPOLIdRef = new InstructionCompilerReference(aP, false);
            IReference DBNoPOLIdRef = new InstructionCompilerReference(dbnoAP, false);
            IReference destAPOLIdRef = new InstructionCompilerReference(destAP, false);
            IReference destDBNoPOLIdRef = new InstructionCompilerReference(destdbnoAP, false);
            IReference countPOLIdRef = new InstructionCompilerReference(countAP, false);

            // The shift amount 3 is a BYTE constant. Shifting left by 3 multiplies by 8, so byte
            // offset 10 becomes bit offset 80.
            IReference idebitoffset = new InstructionCompilerReference(byteoffsetAP.UId, CreateTempConstantForNumber(3, TypeClass.BYTE));
            // A single DINT native keyed to the source offset's UId holds the bit offset for both
            // sides, first for the source and then for the destination.
            IReference iregbitoffset = this.CompilerTempIdentProvider.GetNativeRef(byteoffsetAP.UId, TypeClass.DINT);
            iinsns = this.GenByteToBitOffset(instructionCompilerStatementList, iinsns, byteoffsetPOL, idebitoffset, iregbitoffset);

            bool destination = false;
            // Must be generated before the second GenByteToBitOffset call overwrites
            // iregbitoffset, since the statements appended here read that register.
            IReference grantedPtrOL = GetGrantedPtrWithCount(
                instructionCompilerStatementList,
                TypeClass.WORD,
                aPOLIdRef,
                DBNoPOLIdRef,
                iregbitoffset,
                countPOLIdRef,
                Lang.IdentManager.DOLExternal.Ident.OperandRange.PeekQ,
                destination,
                optimizeByte);

            // Checks the source pointer generation and jumps to the shared label on error before
            // any destination statements are appended.
            GenJumpToLabelOnRangeError(instructionCompilerStatementList, rangeErrorJumpLabel);

            iinsns = this.GenByteToBitOffset(instructionCompilerStatementList, iinsns, byteoffsetPOLDest, idebitoffset, iregbitoffset);

            // Only this flag, the references and PokeQ differ between the destination call and the
            // source call.
            destination = true;
            IReference grantedPtrPOLDest = GetGrantedPtrWithCount(
                instructionCompilerStatementList,
                TypeClass.WORD,
                destAPOLIdRef,
                destDBNoPOLIdRef,
                iregbitoffset,
                countPOLIdRef,
                Lang.IdentManager.DOLExternal.Ident.OperandRange.PokeQ,
                destination,
                optimizeByte);

            GenJumpToLabelOnRangeError(instructionCompilerStatementList, rangeErrorJumpLabel);

            // The copy statement takes the destination pointer first, then the source pointer,
            // then the count, with WORD and DINT as its types.
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.FC);
            iinsns.Types = new TypeClass[] { TypeClass.WORD, TypeClass.DINT };
            iinsns.AddReference(grantedPtrPOLDest);
            iinsns.AddReference(grantedPtrOL);
            iinsns.AddReference(countPOLIdRef);
            instructionCompilerStatementList.Add(iinsns);

            // INSERT OPU Deref label
            iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.DEREF_LABEL);
            // Places the label returned by GenJumpOnRangeError, which every range-error jump in
            // this method targets.
            iinsns.AddReference(rangeErrorJumpLabel);
            instructionCompilerStatementList.Add(iinsns);

            this.CompilerTempIdentProvider.UseVirtualNatives = useVirtualNativesOld;
        }

        /// <summary>
        /// Appends one SLD statement that writes byteoffsetTemp shifted left by irC3 into
        /// bitoffset, typed DINT for the value and BYTE for the shift count, and returns that new
        /// statement in place of the argument passed in.
        /// </summary>
        private IInstructionCompilerStatement GenByteToBitOffset(
            IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IInstructionCompilerStatement instructionCompilerStatement,
            IReference byteoffsetTemp,
            IReference irC3,
            IReference bitoffset)
        {
            // (bitoffset = byteoffset << 3)
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(ExternCodeGen.PlusOperator.SLD);
             instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DINT, TypeClass.BYTE };
             instructionCompilerStatement.AddReference(bitoffset);
             instructionCompilerStatement.AddReference(byteoffsetTemp);
             instructionCompilerStatement.AddReference(irC3);
             instructionCompilerStatementList.Add(instructionCompilerStatement);
             return instructionCompilerStatement;
        }
    }
}

using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExternCodeGen = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Writes a typed value to a computed area, data block and byte offset. The value type comes
    /// from the "value" template.
    /// </summary>
    internal class Poke : PeekPokeBase
    {
        /// <summary>
        /// Default constructor.
        /// Initializes the base instruction dependency.
        /// </summary>
        /// <param name="dependency">Instruction dependency.</param>
        internal Poke(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

		/// <summary>
        /// Generates the MC7p statements for this instruction.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The List of IInstructionCompilerStatements.</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
            TypeClass typeClass = CheckTemplatesAndReturnRetValType("value");

            // Get the actual parameters
            IReference aP = ActualValues[0];
            IReference dbnoAP = ConvertDBNumberIfNeeded(ActualValues[1]);
            // The byte offset is widened to DWORD so the range check sees a DWORD offset.
            IReference byteoffsetAP = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[2], TypeClass.DWORD);     // DWORD is the expected type to give a proper range check message in the simulator.
            IReference srcAP = ActualValues[3];
	
			// calculate range check offsets
			IReference byteOffsetAP = null;
			// The true flag and PokeQ mark a write check. Here the checked offset comes back
			// through the out parameter and is used for the pointer, while the return value is not
			// used.
			IReference byteOffsetPOL = CommonRangeCheck(instructionCompilerStatementList, byteoffsetAP, aP, dbnoAP, 
														true, Lang.IdentManager.DOLExternal.Ident.OperandRange.PokeQ, true, 
														out byteOffsetAP);
			
			// The range error jump must come before the pointer build and the transfer, so an
			// out-of-range address skips both.
			IReference rangeErrorJumpLabel = GenJumpOnRangeError(instructionCompilerStatementList);		
	
			IReference aPOLIdRef = new InstructionCompilerReference(aP, false);
			IReference DBNoPOLIdRef = new InstructionCompilerReference(dbnoAP, false);
	
			IReference grantedPtrByteOffset = CommonByteOffsetGenerate(instructionCompilerStatementList, byteOffsetAP);

			IReference grantedPtr = GetGrantedPtr(
				instructionCompilerStatementList,
				typeClass,
				aPOLIdRef,
				DBNoPOLIdRef,
				grantedPtrByteOffset,
				Lang.IdentManager.DOLExternal.Ident.OperandRange.PokeQ,
				true,
				true);

			// INSERT OPU T AR2.P#DBX.DBX <varname>.<varname>
			IInstructionCompilerStatement iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T);
			
			iinsns.Cond = true;
			// The transfer uses the unordered variant of the value type, so the value is written
			// without interpretation.
			iinsns.Types = new TypeClass[] { IdentInfo.UnorderedTypeFromType(typeClass) };
			iinsns.AddReference(grantedPtr);
			iinsns.AddReference(srcAP);
			instructionCompilerStatementList.Add(iinsns);
			
			// INSERT OPU Deref label
			iinsns = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.DEREF_LABEL);
			// The label closes the skipped region. The transfer above is not run on a range error.
			iinsns.AddReference(rangeErrorJumpLabel);
			instructionCompilerStatementList.Add(iinsns);
		}
    }
}

using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the blockinstruction MOVE_BLKH carrying out an memory move in the H-CPU core
    /// </summary>
    internal class Move_Block_Internal : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Move_Block_Internal(BaseInstructionDependency dependency)
             : base(dependency)
        {
        }
        #endregion Constructors

        #region Methods for Generating codes
        /// <summary>
        /// Generates the Instruction Statements for the MC7+ backend
        /// </summary>
        /// <param name="instructionCompilerStatementList">List of PLUS Operators</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOV_BLK);
            // Unlike MOV_BLK_AT, the size type here is always DWord and ENO and write are always
            // set.
            localInstruction.Types = new[] { TypeClass.T_DWord };
            localInstruction.Eno = true;
            localInstruction.Write = true/*default out*/;
            // References go third, second, first; the first two values are turned into native
            // indirect references at offset 0.
            localInstruction.AddReference(ActualValues[2]);
            localInstruction.AddReference(VariantOrPointerToNativeIndirect(ActualValues[1], 0, false));
            localInstruction.AddReference(VariantOrPointerToNativeIndirect(ActualValues[0], 0, false));
            instructionCompilerStatementList.Add(localInstruction);
        }
        #endregion Methods for Generating codes
    }
}

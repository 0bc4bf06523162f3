/*
 * Emits a single counter statement for the graph counter variants. The concrete subclass picks the
 * operation: S_G7_Cu gives PFC_CU, S_G7_Cd gives PFC_CD and S_G7_Cr gives PFC_CR. The counter in
 * ActualValues[0] is the statement's only reference. Subclasses that need more operands, such as
 * S_G7_Cs, override GenerateMC7p.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives
    using System;
    using System.Collections.Generic;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
    #endregion

    internal class G7_SimaticCounter : Timer
    {
        internal G7_SimaticCounter( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }

        protected override void GenerateMC7p( IList<IInstructionCompilerStatement> instructionCompilerStatementList )
        {
            this.CheckTemplateValues();

            PlusMC7plus instruction;
            // Dispatch is on the runtime type, so a new subclass must either override this method
            // or be added here; otherwise the else branch throws.
            if ( this is S_G7_Cu )
            {
                instruction = PlusMC7plus.PFC_CU;
            }
            else if ( this is S_G7_Cd )
            {
                instruction = PlusMC7plus.PFC_CD;
            }
            else if ( this is S_G7_Cr )
            {
                instruction = PlusMC7plus.PFC_CR;
            }
            else
            {
                throw new InvalidOperationException( "Unknown graph simatic counter instruction" );
            }

            // Generate reference
            IReference base_reg = this.ActualValues[0];

            // Generate statement
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement( instruction );
            instructionCompilerStatement.AddReference( base_reg );

            instructionCompilerStatementList.Add( instructionCompilerStatement );
        }
    }
}

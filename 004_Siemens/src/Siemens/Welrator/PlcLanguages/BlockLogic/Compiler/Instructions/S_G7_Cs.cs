/*
 * Compiles the graph counter set variant into one PFC_CS statement typed Int, taking the counter
 * from ActualValues[0] and the value from ActualValues[1].
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
    #endregion

    internal class S_G7_Cs : G7_SimaticCounter
    {
        internal S_G7_Cs( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }

        /// <summary>
        /// Overrides the base because G7_SimaticCounter's dispatch knows only the Cu, Cd and Cr
        /// variants and would throw for this class. The inherited template check still runs first.
        /// Unlike SimaticCounter, no default value is supplied, so ActualValues[1] is attached as
        /// given.
        /// </summary>
        protected override void GenerateMC7p( IList<IInstructionCompilerStatement> instructionCompilerStatementList )
        {
            this.CheckTemplateValues();

            // Generate reference
            IReference base_reg = this.ActualValues[0];

            // Generate statement
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CS );
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.Int };

            instructionCompilerStatement.AddReference( base_reg );
            instructionCompilerStatement.AddReference( this.ActualValues[1] );

            instructionCompilerStatementList.Add( instructionCompilerStatement );
        }
    }
}

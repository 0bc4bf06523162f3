namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

    /// <summary>
    /// This class compiles the sequence timers TD, TL and TF. Each emits one Int-typed statement on
    /// the timer and ActualValues[1].
    /// </summary>
    internal class G7_Timer : Timer
    {
        internal G7_Timer( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }

        protected override void GenerateMC7p( IList<IInstructionCompilerStatement> instructionCompilerStatementList )
        {
            this.CheckTemplateValues();

            PlusMC7plus instruction;
            // The operator comes from the runtime subclass. An unlisted subclass throws, so new
            // timer kinds must be added here.
            if ( this is S_G7_Td )
            {
                instruction = PlusMC7plus.PFC_G7_TD;
            }
            else if ( this is S_G7_Tl )
            {
                instruction = PlusMC7plus.PFC_G7_TL;
            }
            else if ( this is S_G7_Tf )
            {
                instruction = PlusMC7plus.PFC_G7_TF;
            }
            else
            {
                throw new InvalidOperationException( "Unknown graph simatic timer instruction" );
            }

            // Generate reference
            IReference base_reg = this.ActualValues[0];

            // Generate statement
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement( instruction );
            // The type is always Int; the "src_type" template value is checked but not read.
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.Int };
            instructionCompilerStatement.AddReference( base_reg );
            instructionCompilerStatement.AddReference( this.ActualValues[1] );

            instructionCompilerStatementList.Add( instructionCompilerStatement );
        }
    }
}

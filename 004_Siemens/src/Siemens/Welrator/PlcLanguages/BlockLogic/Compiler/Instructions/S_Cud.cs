/*
 * Compiles an up/down Simatic counter into a chain of statements, one group per connected pin, all
 * aimed at the counter in ActualValues[0]. Pins are handled in a fixed order: count up, count
 * down, set, reset, the two PV_BIG values and finally Q. A null pin emits nothing. Each input pin
 * first gets a PFC_CLEAR on its own reference before the counter operation. The local reference
 * tracks whether the counter has been referenced yet, and the closing EN jump step runs once the
 * whole sequence is in the list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
    #endregion

    /// <summary>
    /// Reuses SimaticCounter's template check and its IsENORelevant of false. It overrides
    /// generation because the base dispatch accepts only S_Cu and S_Cd and would throw for this
    /// class.
    /// </summary>
    internal class S_Cud : SimaticCounter
    {
        internal S_Cud( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }

        /// <summary>
        /// Slot layout: [0] counter, [1] count-down input, [2] count-up input, [3] set input, [4]
        /// preset value, [5] reset input, [6] PV_BIG_2 value, [7] PV_BIG value, [8] Q output, so
        /// ActualValues needs at least nine entries. Compared with SimaticCounter, every slot from
        /// the set input on is one higher, and the up input is handled before the down input
        /// despite its higher index.
        /// </summary>
        protected override void GenerateMC7p( IList<IInstructionCompilerStatement> instructionCompilerStatementList )
        {
            this.CheckTemplateValues();

            IInstructionCompilerStatement instructionCompilerStatement = null;
            IReference reference = null;

            // Statement to handle CU
            if ( this.ActualValues[2] != null )
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[2] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                // Operation to count up
                reference = this.ActualValues[0];
                // Count-up is always the first possible use, so it takes ActualValues[0] directly
                // without checking reference.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CU );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Statement to handle CD
            if ( this.ActualValues[1] != null )
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[1] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                // Operation to count down
                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CD );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Statements to set the counter
            if ( this.ActualValues[3] != null )
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[3] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                var typeClass = TypeClass.Int;

                // The preset comes from ActualValues[4]. When that pin is empty, a temporary Int
                // constant created from 0 is used instead, so PFC_CS always gets two references.
                var constOne = this.ActualValues[4];
                if ( constOne == null )
                {
                    var tempConstOne = this.CompilerTempIdentProvider.CreateTempConstant( 0, typeClass );
                    constOne = new InstructionCompilerReference( 0, tempConstOne );
                }

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CS );
                instructionCompilerStatement.Types = new TypeClass[] { typeClass };
                instructionCompilerStatement.AddReference( reference );
                instructionCompilerStatement.AddReference( constOne );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Statements to reset the counter
            if ( this.ActualValues[5] != null )
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[5] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CR );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Handling INPUT_PARAMETER_PV_BIG
            if ( this.ActualValues[7] != null )
            {
                // The operand is expected to implement IOperand with a non-null Type; GetBasicType
                // reduces its type class, which becomes the statement's type. PV_BIG is emitted
                // before PV_BIG_2 even though its slot index is higher.
                var typeClass = PlusExpandUtilities.GetBasicType( ( this.ActualValues[7].Operand as IOperand ).Type.TypeClass );

                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_D_MOVE );
                instructionCompilerStatement.Types = new TypeClass[] { typeClass };
                // PFC_D_MOVE lists the PV_BIG value before the counter reference.
                instructionCompilerStatement.AddReference( this.ActualValues[7] );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Handling INPUT_PARAMETER_PV_BIG_2
            if ( this.ActualValues[6] != null )
            {
                var typeClass = PlusExpandUtilities.GetBasicType( ( this.ActualValues[6].Operand as IOperand ).Type.TypeClass );

                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                // PFC_D_INT_TO_NORM takes the PV_BIG_2 value first and the counter second, in the
                // same order as the move above.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_D_INT_TO_NORM );
                instructionCompilerStatement.Types = new TypeClass[] { typeClass };
                instructionCompilerStatement.AddReference( this.ActualValues[6] );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Statement to handle Q
            if ( this.ActualValues[8] != null )
            {
                // Q is an output, so no PFC_CLEAR precedes it: PFC_SA_READ_Q is applied to the
                // counter, and PFC_SA_CLEAR then follows on the Q reference itself.
                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_SA_READ_Q );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_SA_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[8] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Runs last so it sees every statement emitted above.
            this.GenMC7pToJumpOverSequnceIfGenerateEN( instructionCompilerStatementList );
        }
    }
}

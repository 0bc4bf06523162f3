/*
 * Compiles the single-direction Simatic counters S_Cu and S_Cd, and provides the template check
 * reused by S_Cud. The subclass type chooses PFC_CU or PFC_CD. Each connected pin then adds its
 * statements in a fixed order: count input, set, reset, the two PV_BIG values and Q, all aimed at
 * the counter in ActualValues[0]. Input pins are preceded by a PFC_CLEAR on their own reference.
 * The local reference makes the counter reference get used directly once and wrapped for every
 * later use, and the EN jump step closes the sequence.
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

    internal class SimaticCounter : BaseInstruction
    {
        internal SimaticCounter( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }

        /// <summary>
        /// Requires exactly one template value and an "src_type" operand type entry; otherwise
        /// InvalidOperationException is thrown before any statement is built.
        /// </summary>
        protected void CheckTemplateValues()
        {
            if ( this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.OperandTypeDict.ContainsKey( "src_type" ) )
            {
                throw new InvalidOperationException( "Incorrect template parameters" );
            }
        }

        /// <summary>
        /// Always false for this class and for every subclass shown here, including S_Cu, S_Cd and
        /// S_Cud, none of which override it.
        /// </summary>
        internal override bool IsENORelevant
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Slot layout: [0] counter, [1] count input, [2] set input, [3] preset value, [4] reset
        /// input, [5] PV_BIG_2 value, [6] PV_BIG value, [7] Q output. ActualValues must therefore
        /// hold at least eight entries, with null for an unconnected pin.
        /// </summary>
        protected override void GenerateMC7p( IList<IInstructionCompilerStatement> instructionCompilerStatementList )
        {
            this.CheckTemplateValues();

            // Determine plus instruction
            PlusMC7plus instruction;
            // Only S_Cu and S_Cd are accepted; any other subclass must override this method, as
            // S_Cud does, or it throws here.
            if ( this is S_Cu )
            {
                instruction = PlusMC7plus.PFC_CU;
            }
            else if ( this is S_Cd )
            {
                instruction = PlusMC7plus.PFC_CD;
            }
            else
            {
                throw new InvalidOperationException( "Unknown simatic counter instruction" );
            }

            IInstructionCompilerStatement instructionCompilerStatement = null;
            IReference reference = null;

            // Statements to handle the count input
            if ( this.ActualValues[1] != null )
            {
                instructionCompilerStatement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[1] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                // Operation to count
                reference = this.ActualValues[0];
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( instruction );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Statements to set the counter
            if ( this.ActualValues[2] != null )
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[2] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                // The first use takes ActualValues[0]; later uses wrap the reference from the
                // previous step in a new InstructionCompilerReference with false. Example for S_Cu
                // with count and set connected: CLEAR [1], CU [0], CLEAR [2], then CS on the
                // wrapped reference with the preset. With only set connected, CS gets
                // ActualValues[0] itself.
                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                var typeClass = TypeClass.Int;

                // An empty preset slot is replaced by a temporary Int constant created from 0, so
                // PFC_CS always has the counter and a value; the statement type is Int in both
                // cases.
                var constOne = this.ActualValues[3];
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
            if ( this.ActualValues[4] != null )
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CLEAR );
                instructionCompilerStatement.AddReference( this.ActualValues[4] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );

                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                // Reset takes no value: PFC_CR gets only the counter reference, after the
                // PFC_CLEAR on the reset input.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CR );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Handling INPUT_PARAMETER_PV_BIG
            if ( this.ActualValues[6] != null )
            {
                // The operand is expected to implement IOperand with a non-null Type, and
                // GetBasicType reduces its type class for the statement. PV_BIG at slot 6 is
                // handled before PV_BIG_2 at slot 5.
                var typeClass = PlusExpandUtilities.GetBasicType( ( this.ActualValues[6].Operand as IOperand ).Type.TypeClass );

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
                instructionCompilerStatement.AddReference( this.ActualValues[6] );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Handling INPUT_PARAMETER_PV_BIG_2
            if ( this.ActualValues[5] != null )
            {
                var typeClass = PlusExpandUtilities.GetBasicType( ( this.ActualValues[5].Operand as IOperand ).Type.TypeClass );
                if ( reference == null )
                {
                    reference = this.ActualValues[0];
                }
                else
                {
                    reference = new InstructionCompilerReference( reference, false );
                }

                // PFC_D_INT_TO_NORM, like PFC_D_MOVE above, lists the value before the counter
                // reference.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_D_INT_TO_NORM );
                instructionCompilerStatement.Types = new TypeClass[] { typeClass };
                instructionCompilerStatement.AddReference( this.ActualValues[5] );
                instructionCompilerStatement.AddReference( reference );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Statement to handle Q
            if ( this.ActualValues[7] != null )
            {
                // Q is an output and gets no leading PFC_CLEAR; PFC_SA_READ_Q on the counter is
                // followed by PFC_SA_CLEAR on the Q reference.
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
                instructionCompilerStatement.AddReference( this.ActualValues[7] );

                instructionCompilerStatementList.Add( instructionCompilerStatement );
            }

            // Called once at the end, after every counter statement is in the list.
            this.GenMC7pToJumpOverSequnceIfGenerateEN( instructionCompilerStatementList );
        }
    }
}

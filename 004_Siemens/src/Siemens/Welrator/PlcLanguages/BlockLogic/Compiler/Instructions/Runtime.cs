/*
 * Compiles a runtime instruction over two operands, ActualValues[0] and ActualValues[1]. The
 * second operand is type-checked first, and then the output depends on LanguageLevel. From level 6
 * upward, a single PFC_GET_EXT_FR statement covers both operands. Lower levels expand into ten
 * statements built around compiler temporaries, ending with PFC_F_ADD and PFC_MOVE over the
 * operands and an LReal temporary. Statements are appended in the order they must run, so the
 * steps cannot be reordered freely.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives
    using System;
    using System.Collections.Generic;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    #endregion

    internal class Runtime : BaseInstruction
    {
        internal Runtime(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            ISimaticStorageExtended ident;
            // ActualValues must hold at least two entries. Only operands that are
            // ISimaticStorageExtended are checked, and an ident whose Type is null passes. Any
            // other type class than Real or LReal raises InstructionCompilerException, which
            // reports the found type class with LReal as the expected one.
            if ( ActualValues[1].Operand is ISimaticStorageExtended )
            {
                ident = (ISimaticStorageExtended)ActualValues[1].Operand;

                if ( ident != null && ident.Type != null && ( ident.Type.TypeClass != TypeClass.LReal && ident.Type.TypeClass != TypeClass.Real) )
                {
                    throw new InstructionCompilerException( new ErrorInfo( ActualValues[1].UId, BlockLogicError.WrongOperandTypeForInstruction , ident.Type.TypeClass, TypeClass.LReal) );
                }
            }

            // Only this branch reads GenerateEn and GenerateEno: EN drives Cond, and ENO is
            // emitted when requested or generated automatically. The fallback statements never
            // consult either.
            if ( this.LanguageLevel >= 6 )
            {
                var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_GET_EXT_FR);
                instructionCompilerStatement.Cond = this.GenerateEn;
                instructionCompilerStatement.Eno = ( this.GenerateEno || this.AutomaticalENOGeneration );
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.LReal };
                instructionCompilerStatement.AddReference(ActualValues[0]);
                instructionCompilerStatement.AddReference(ActualValues[1]);

                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
            else
            {
                // The double-word temporary is typed DInt on a 1500 PLC and DWord otherwise; every
                // later statement that touches it repeats the same choice so the types stay
                // consistent.
                IReference dwTempRef = this.CompilerTempIdentProvider.GetNativeRef( 0, this.Is1500PLC ? TypeClass.DInt : TypeClass.DWord );
                // primaryTemp carries the LReal value through the sequence. It is filled by the
                // first PFC_CONVERT, referenced by PFC_D_SUB, and then used by PFC_F_ADD and the
                // final PFC_MOVE.
                IReference primaryTemp = this.CompilerTempIdentProvider.GetNativeRef( 0, TypeClass.LReal );

                // 1st step: get the first double word (32bit)
                var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_DOUBLE_WORD_GET);
                instructionCompilerStatement.Types = new TypeClass[] { this.Is1500PLC ? TypeClass.DInt : TypeClass.DWord };
                instructionCompilerStatement.AddReference(dwTempRef);

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                // The Types array lists LReal and then the double-word type, matching the
                // reference order of primaryTemp then dwTempRef.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_CONVERT);
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.LReal, this.Is1500PLC ? TypeClass.DInt : TypeClass.DWord };
                instructionCompilerStatement.AddReference(primaryTemp);
                instructionCompilerStatement.AddReference(dwTempRef);

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                // A second LReal temporary. It receives the second PFC_CONVERT of dwTempRef, after
                // PFC_UDINT_TO_REAL has been applied to dwTempRef.
                IReference tempUDInt = this.CompilerTempIdentProvider.GetNativeRef( 0, TypeClass.LReal );

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_UDINT_TO_REAL);
                instructionCompilerStatement.Types = new TypeClass[] { this.Is1500PLC ? TypeClass.DInt : TypeClass.DWord };
                instructionCompilerStatement.AddReference(dwTempRef);
                instructionCompilerStatementList.Add(instructionCompilerStatement);

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_CONVERT);
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.LReal, this.Is1500PLC ? TypeClass.DInt : TypeClass.DWord };
                instructionCompilerStatement.AddReference(tempUDInt);
                instructionCompilerStatement.AddReference(dwTempRef);

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                // Sub for getting runtime difference
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_D_SUB);
                // The references are primaryTemp, primaryTemp and tempUDInt, in that order.
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.LReal };
                instructionCompilerStatement.AddReference(primaryTemp);
                instructionCompilerStatement.AddReference(primaryTemp);
                instructionCompilerStatement.AddReference(tempUDInt);

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                // The constant created from 0 is wrapped in a reference carrying the second
                // operand's UId. That same reference, left, is used by both the comparison and the
                // move that follows.
                IConstant conUDInt = CreateTempConstantForNumber(0,TypeClass.LReal);
                IReference left = new InstructionCompilerReference(ActualValues[1].UId, conUDInt);

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_UDINT_EQ);
                // The comparison is given Condition.LT and compares ActualValues[1] with the
                // constant; the PFC_MOVE after it is marked conditional.
                instructionCompilerStatement.Condition = Condition.LT;
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.LReal };
                instructionCompilerStatement.AddReference(ActualValues[1]);
                instructionCompilerStatement.AddReference(left);

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_MOVE);
                instructionCompilerStatement.Cond = true;
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.Real };
                instructionCompilerStatement.AddReference(ActualValues[0]);
                instructionCompilerStatement.AddReference(left);

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                // A PFC_LABEL statement without references sits between the conditional move and
                // the add.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_LABEL);
                instructionCompilerStatementList.Add(instructionCompilerStatement);

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_F_ADD);
                instructionCompilerStatement.Cond = true;
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.LReal };
                // Here and in the final move, both operands are used through new
                // InstructionCompilerReference objects built with false, not through the original
                // references that earlier statements already used; the counter classes treat
                // repeated uses of one reference the same way.
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0], false));
                instructionCompilerStatement.AddReference(primaryTemp);
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1], false));

                instructionCompilerStatementList.Add(instructionCompilerStatement);

                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_MOVE);
                instructionCompilerStatement.Types = new TypeClass[] { TypeClass.Real };
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1], false));
                instructionCompilerStatement.AddReference( primaryTemp );

                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
        }
    }
}

/*
 * Emits MC7+ statements for a limit instruction over the Value, Min, Max and Out parameters.
 * GenerateMC7p first checks the template parameters and then picks one of three lowerings. DTL is
 * built from moves and min/max macros after a min-versus-max check. TIME and TOD convert three
 * inputs to DINT temps, run LIMIT on them and move the result back. Every other type gets a single
 * LIMIT statement. CheckMinNotExceedingMax is called only from the DTL path, after Value is copied
 * into the temp and before the jump to the error label; labels and temps come from
 * CompilerTempIdentProvider and all statements are appended to the caller's list in emission
 * order.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Compiler part of limit
    /// </summary>
    internal class Limit : MinMaxLimitBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Limit"/> class.
        /// </summary>
        /// <param name="dependency">Contains all dependencies which this instruction needs</param>
        /// <exception cref="System.ArgumentNullException">
        /// dependency
        /// </exception>
        internal Limit(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generates code for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList">List of statements.</param>        
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The template must supply exactly one template value and an operand type under the
            // key value_type; anything else, including a missing key, throws
            // InvalidOperationException before any statement is added to the list.
            TypeClass templateType;
            if (InstructionTemplates.TemplateValueCount != 1 || !InstructionTemplates.OperandTypeDict.TryGetValue("value_type", out templateType))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            IInstructionCompilerStatement statement = null;
            // templateIsDTL and mathType select the lowering; mathType is the result of
            // MathTypeFromType for the template type and is compared directly against TIME and TOD
            // below.
            bool templateIsDTL = NeedDTLMacro(templateType);
            TypeClass mathType = CompilerUtility.MathTypeFromType(templateType);
            // The end label is shared by the EN jump, the DTL input validation and the jump after
            // the TIME/TOD conversions; its reference is keyed by the EN uid.
            ILabel endLabel = CompilerTempIdentProvider.CreateTempLabel();
            IReference endRef = new InstructionCompilerReference(GetEnUid(), endLabel);
            // The DTL path places its own end label and returns, as the TIME/TOD path does, so the
            // LIMIT at the bottom is reached only for types that are neither DTL nor TIME or TOD.
            if (templateIsDTL)
            {
                // With EN generated, a negated conditional JCN jumps to the end label when the
                // incoming result is false, so Out initialisation and every later statement of
                // this path are skipped.
                if(GenerateEn)
                {
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JCN);
                    statement.Cond = true;
                    statement.Negated = true;                    
                    statement.AddReference(endRef);
                    instructionCompilerStatementList.Add(statement);
                }

                // Out is initialised before DTLInputValidation, which receives endRef and can
                // therefore leave the sequence with Out already initialised.
                InitializeOutputAsNeeded(instructionCompilerStatementList, (int) PLInterface.Values_limitParameter.Out, mathType);                
                DTLInputValidation(instructionCompilerStatementList, (int) PLInterface.Values_limitParameter.Out, endRef);
                // Temp slot 0 of the template type is the working value: it receives the copy of
                // Value, both macros write into it, and it is finally copied to Out.
                IReference min = CompilerTempIdentProvider.GetTempRef(0, templateType);
                // Move value to a DTL variable temp
                GenerateMoveDTL(instructionCompilerStatementList, mathType, ActualValues[(int)PLInterface.Values_limitParameter.Value], min, GenerateEn);
                // The Min/Max comparison comes after the copy, so the temp already holds Value
                // when the following negated jump to the error label is taken.
                CheckMinNotExceedingMax(instructionCompilerStatementList, ActualValues[(int)PLInterface.Values_limitParameter.Min], ActualValues[(int)PLInterface.Values_limitParameter.Max]);
                ILabel error = CompilerTempIdentProvider.CreateTempLabel();
                // The error label reference is keyed by the uid of Min, the same uid
                // CheckMinNotExceedingMax uses for its own labels.
                IReference errorRef = new InstructionCompilerReference(ActualValues[(int)PLInterface.Values_limitParameter.Min].UId, error);
                // When this jump is taken, both macros are skipped and execution reaches the error
                // label, so Out receives the temp exactly as it was copied from Value.
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JCN);
                statement.Cond = true;
                statement.Negated = true;
                statement.AddReference(errorRef);
                instructionCompilerStatementList.Add(statement);

                // The first macro uses Lt with Min and Value and writes the temp; the second uses
                // Gt with the temp and Max, writes the temp again and passes true as its last
                // argument. Their order matters because the second reads what the first wrote.
                GenerateMinMaxMacro(instructionCompilerStatementList, PLInterface.Condition.Lt, ActualValues[(int)PLInterface.Values_limitParameter.Min], ActualValues[(int)PLInterface.Values_limitParameter.Value], min);
                GenerateMinMaxMacro(instructionCompilerStatementList, PLInterface.Condition.Gt, min, ActualValues[(int)PLInterface.Values_limitParameter.Max], min, true);
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
                statement.AddReference(errorRef);
                instructionCompilerStatementList.Add(statement);
                // The final copy to Out passes false as its last argument, whereas the first copy
                // passed GenerateEn.
                GenerateMoveDTL(instructionCompilerStatementList, mathType, min, ActualValues[(int)PLInterface.Values_limitParameter.Out], false);
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
                statement.AddReference(endRef);
                instructionCompilerStatementList.Add(statement);
                return;
            }
            else if(mathType == TypeClass.TIME || mathType == TypeClass.TOD)
            {
                if(GenerateEn)
                {
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JCN);
                    statement.Cond = true;
                    statement.Negated = true;
                    statement.AddReference(endRef);
                    instructionCompilerStatementList.Add(statement);
                }

                // Out is initialised up front on this path only for KOP; other languages skip it.
                if (CompileUnit.ProgrammingLanguage == ProgrammingLanguage.KOP)
                {
                    InitializeOutputAsNeeded(instructionCompilerStatementList, (int)PLInterface.Values_limitParameter.Out, mathType);
                }

                // Three DINT temps, one per ActualValues index 0 to 2, each keyed by that
                // parameter's uid. The loop uses raw indices rather than Values_limitParameter, so
                // the LIMIT operands below follow ActualValues order 0, 1, 2 instead of the Min,
                // Value, Max order used by the last path.
                IReference[] minMaxValueTemp = new IReference[3];
                for (int i = 0; i < 3; i++)
                {
                    minMaxValueTemp[i] = CompilerTempIdentProvider.GetTempRef(ActualValues[i].UId, TypeClass.DINT);
                    statement = InitConvertTimeOutputIfNeeded(instructionCompilerStatementList, TypeClass.DINT, mathType, minMaxValueTemp[i], statement);
                    // Each input is moved into its DINT temp with types DINT and mathType and Eno
                    // set; Cond is false only for index 0, so the first move is unconditional and
                    // the second and third are emitted with Cond true.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
                    statement.Types = new TypeClass[] { TypeClass.DINT, mathType };
                    statement.Cond = i != 0;
                    statement.Eno = true;
                    statement.AddReference(minMaxValueTemp[i]);
                    statement.AddReference(ActualValues[i]);
                    instructionCompilerStatementList.Add(statement);
                }

                // After the three moves a negated JCN jumps to the end label, skipping LIMIT and
                // the write to Out when the result left by the moves is false.
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JCN);
                statement.Cond = true;
                statement.Negated = true;
                statement.AddReference(endRef);
                instructionCompilerStatementList.Add(statement);

                // LIMIT runs in the math type of DINT and writes into a fourth temp keyed by the
                // Value uid, so the three input temps are left unchanged.
                TypeClass limitType = CompilerUtility.MathTypeFromType(TypeClass.DINT);
                IReference values = CompilerTempIdentProvider.GetTempRef(ActualValues[(int)PLInterface.Values_limitParameter.Value].UId, limitType);
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIMIT);
                // Eno is set when either GenerateEno or AutomaticalENOGeneration is true.
                statement.Eno = GenerateEno || AutomaticalENOGeneration;
                statement.Types = new TypeClass[] { limitType };
                statement.AddReference(values);
                statement.AddReference(minMaxValueTemp[0]);
                statement.AddReference(minMaxValueTemp[1]);
                statement.AddReference(minMaxValueTemp[2]);
                instructionCompilerStatementList.Add(statement);
                // The DINT result is moved back to Out with types mathType and DINT, the reverse
                // of the input moves; Cond and Eno are both false here, unlike those moves.
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
                statement.Types = new TypeClass[] { mathType, TypeClass.DINT };
                statement.Cond = false;
                statement.Eno = false;
                statement.AddReference(ActualValues[(int)PLInterface.Values_limitParameter.Out]);
                statement.AddReference(values);
                instructionCompilerStatementList.Add(statement);
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
                statement.AddReference(endRef);
                instructionCompilerStatementList.Add(statement);
                return;
            }

            // MathTypeFromType is applied a second time, to the already mapped mathType, to get
            // the LIMIT operand type.
            TypeClass limitMathType = CompilerUtility.MathTypeFromType(mathType);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIMIT);
            // Cond follows GenerateEn, so EN gating is carried by the statement itself rather than
            // by a jump as in the other two paths.
            statement.Cond = GenerateEn;
            statement.Eno = GenerateEno || AutomaticalENOGeneration;
            statement.Types = new TypeClass[] { limitMathType };
            // Operand order is Out, Min, Value, Max, taken through the Values_limitParameter
            // indices; the TIME/TOD path also puts its destination first.
            statement.AddReference(ActualValues[(int)PLInterface.Values_limitParameter.Out]);
            statement.AddReference(ActualValues[(int)PLInterface.Values_limitParameter.Min]);
            statement.AddReference(ActualValues[(int)PLInterface.Values_limitParameter.Value]);
            statement.AddReference(ActualValues[(int)PLInterface.Values_limitParameter.Max]);

            instructionCompilerStatementList.Add(statement);
        }


        /// <summary>
        /// Emits a member-by-member comparison of two DTL operands and leaves the outcome for the
        /// caller's next conditional jump. Both labels are created fresh on each call, and every
        /// reference is keyed by the uid of min.
        /// </summary>
        private void CheckMinNotExceedingMax(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference min,
            IReference max)
        {
            ILabel minLessOrEqualMax = CompilerTempIdentProvider.CreateTempLabel();
            ILabel maxLessThanMin = CompilerTempIdentProvider.CreateTempLabel();
            IReference minLessOrEqualMaxRef = new InstructionCompilerReference(min.UId, minLessOrEqualMax);
            IReference maxLessThanMinRef = new InstructionCompilerReference(min.UId, maxLessThanMin);

            // A NOP0 statement is placed in front of the comparison sequence.
            var debug = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOP0);
            instructionCompilerStatementList.Add(debug);

            // GetDTLCompareMembers supplies the member operand pairs; indices 0 to 6 are read, so
            // it must return at least seven entries.
            IList<DTLCompareMember> compMembers = GetDTLCompareMembers(instructionCompilerStatementList, min, max);

            IReference axInt = new InstructionCompilerReference(min.UId, compMembers[0].Operand1);
            IReference bxInt = new InstructionCompilerReference(min.UId, compMembers[0].Operand2);
            // Each of the first six pairs gets two CMP_UI statements: Lt jumps to
            // minLessOrEqualMax, and the condition from GetOpositeFunction for Lt jumps to
            // maxLessThanMin. Execution reaches the next pair only when neither compare jumps, so
            // earlier pairs decide before later ones.
            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = PLInterface.Condition.Lt;
            // The first pair compares as UINT; the next five pairs use USINT and the last pair
            // uses UDINT.
            statement.Types = new TypeClass[] { TypeClass.UINT };
            statement.AddReference(axInt);
            statement.AddReference(bxInt);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = GetOpositeFunction(PLInterface.Condition.Lt);
            statement.Types = new TypeClass[] { TypeClass.UINT };
            statement.AddReference(axInt);
            statement.AddReference(bxInt);
            statement.AddReference(new InstructionCompilerReference(maxLessThanMinRef, false));
            instructionCompilerStatementList.Add(statement);

            IReference axUInt = new InstructionCompilerReference(min.UId, compMembers[1].Operand1);
            IReference bxUInt = new InstructionCompilerReference(min.UId, compMembers[1].Operand2);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = PLInterface.Condition.Lt;
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axUInt);
            statement.AddReference(bxUInt);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = GetOpositeFunction(PLInterface.Condition.Lt);
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axUInt);
            statement.AddReference(bxUInt);
            statement.AddReference(new InstructionCompilerReference(maxLessThanMinRef, false));
            instructionCompilerStatementList.Add(statement);

            IReference axLInt = new InstructionCompilerReference(min.UId, compMembers[2].Operand1);
            IReference bxLInt = new InstructionCompilerReference(min.UId, compMembers[2].Operand2);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = PLInterface.Condition.Lt;
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axLInt);
            statement.AddReference(bxLInt);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = GetOpositeFunction(PLInterface.Condition.Lt);
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axLInt);
            statement.AddReference(bxLInt);
            statement.AddReference(new InstructionCompilerReference(maxLessThanMinRef, false));
            instructionCompilerStatementList.Add(statement);

            IReference axLUInt = new InstructionCompilerReference(min.UId, compMembers[3].Operand1);
            IReference bxLUInt = new InstructionCompilerReference(min.UId, compMembers[3].Operand2);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = PLInterface.Condition.Lt;
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axLUInt);
            statement.AddReference(bxLUInt);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = GetOpositeFunction(PLInterface.Condition.Lt);
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axLUInt);
            statement.AddReference(bxLUInt);
            statement.AddReference(new InstructionCompilerReference(maxLessThanMinRef, false));
            instructionCompilerStatementList.Add(statement);

            IReference axLReal = new InstructionCompilerReference(min.UId, compMembers[4].Operand1);
            IReference bxLReal = new InstructionCompilerReference(min.UId, compMembers[4].Operand2);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = PLInterface.Condition.Lt;
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axLReal);
            statement.AddReference(bxLReal);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = GetOpositeFunction(PLInterface.Condition.Lt);
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axLReal);
            statement.AddReference(bxLReal);
            statement.AddReference(new InstructionCompilerReference(maxLessThanMinRef, false));
            instructionCompilerStatementList.Add(statement);

            IReference axReal = new InstructionCompilerReference(min.UId, compMembers[5].Operand1);
            IReference bxReal = new InstructionCompilerReference(min.UId, compMembers[5].Operand2);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = PLInterface.Condition.Lt;
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axReal);
            statement.AddReference(bxReal);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            statement.Condition = GetOpositeFunction(PLInterface.Condition.Lt);
            statement.Types = new TypeClass[] { TypeClass.USINT };
            statement.AddReference(axReal);
            statement.AddReference(bxReal);
            statement.AddReference(new InstructionCompilerReference(maxLessThanMinRef, false));
            instructionCompilerStatementList.Add(statement);

            // The last member pair has only the less-or-equal jump and no opposite compare. Every
            // other outcome of this pair reaches the conditional jump to maxLessThanMin that
            // follows.
            IReference axChar = new InstructionCompilerReference(min.UId, compMembers[6].Operand1);
            IReference bxChar = new InstructionCompilerReference(min.UId, compMembers[6].Operand2);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_UI);
            // Le rather than Lt means a last pair that is equal also counts as min not exceeding
            // max.
            statement.Condition = PLInterface.Condition.Le;
            statement.Types = new TypeClass[] { TypeClass.UDINT };
            statement.AddReference(axChar);
            statement.AddReference(bxChar);
            statement.AddReference(new InstructionCompilerReference(minLessOrEqualMaxRef, false));
            instructionCompilerStatementList.Add(statement);

            // This JCN sets neither Cond nor Negated, unlike the jumps built in GenerateMC7p.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JCN);
            statement.AddReference(maxLessThanMinRef);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            statement.AddReference(minLessOrEqualMaxRef);
            instructionCompilerStatementList.Add(statement);

            // POP runs only on the path that reached minLessOrEqualMax; that path then falls into
            // the maxLessThanMin label, where both outcomes meet before control returns to the
            // caller's jump to the error label.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.POP);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            statement.AddReference(maxLessThanMinRef);
            instructionCompilerStatementList.Add(statement);
        }
    }
}

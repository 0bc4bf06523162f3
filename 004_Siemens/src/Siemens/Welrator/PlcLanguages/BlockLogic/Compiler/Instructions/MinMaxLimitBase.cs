/*
 * Generates MC7plus statement sequences that select the minimum or maximum of several DTL inputs,
 * held in ActualValues[0..card-1], and write the result to ActualValues[card]. The multi-input
 * macro first emits one SCONV per input, each into a Time temp, followed by a single jump to a
 * caller-supplied label. It then folds the inputs pairwise into one DTL temp keyed by the output's
 * UId, and finally moves that temp to the output. Each pairwise step walks seven compare members
 * in the order GetDTLCompareMembers returns them. On the first member that differs, it jumps
 * either to keep src1 or to take src2. Smaller helpers decide whether the DTL path applies at all,
 * preset DTL or Date outputs with a default literal, and map a condition to its opposite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using MC7p = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Holds no state of its own; every helper reads ActualValues, GenerateEn and GenerateSET_RLO
    /// from the base class and appends statements to the caller's list in emission order.
    /// </summary>
    internal class MinMaxLimitBase : BaseInstruction
	{
        #region Construction

        /// <summary/>
        internal MinMaxLimitBase(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        #endregion

		#region Code Generation

		#region MC7p

		/// <summary>
		/// Emits no statements, so the MC7p code for min/max comes only from the protected helpers
		/// below.
		/// </summary>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
        }

        /// <summary>
        /// Returns true only for a DTLTime value on a PLC whose data type set lacks "LDT"; any
        /// other value type returns false without looking up the PLC.
        /// </summary>
        protected bool NeedDTLMacro(TypeClass valueType)
        {
            if (valueType == TypeClass.DTLTime)
            {
                IBlock parentBlock = PlusStatementsGenerator.CompileUnit.Parent;
				// The direct cast throws InvalidCastException if the parent block does not
				// implement ITargetInfoProvider.
				HashSet<string> dataTypes = ((ITargetInfoProvider)parentBlock).PLC.MDD.EditAttributes.AllDataTypes;
                return !dataTypes.Contains("LDT");
            }
            return false;
        }

        /// <summary>
        /// Needs card of at least 2, since ActualValues[card - 2] is read. Traced for card = 4:
        /// inputs 0 and 1 seed the temp, the loop runs once for input 2, the last call folds in
        /// input 3, and the temp is moved to the output. For card = 2 the seeding call and the loop
        /// are skipped, and the last call compares inputs 0 and 1 directly.
        /// </summary>
        protected void GenerateMinMaxMacro(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition fct, int card, IReference lab_1Ref)
        {
            // Validation statements come first, so its jump to lab_1Ref is emitted ahead of every
            // comparison and move below.
            DTLInputValidation(instructionCompilerStatementList, card, lab_1Ref);

            // One DTL temp, keyed by the output's UId, carries the running result through all
            // pairwise calls.
            IReference tempOutput = CompilerTempIdentProvider.GetTempRef(this.ActualValues[card].UId, TypeClass.DTLTime);

            // Seeds the temp from inputs 0 and 1; doNotCopySrc1 stays false because the temp does
            // not yet hold src1 and must receive it if src1 wins.
            if (card > 2)
            {
                GenerateMinMaxMacro(instructionCompilerStatementList, fct,
                    this.ActualValues[0], this.ActualValues[1], tempOutput, false);
            }

            // Folds inputs 2 through card-2 into the temp. Here src1 and dest are the same temp,
            // so doNotCopySrc1 is true and keeping src1 needs no move. For card = 3 the loop runs
            // zero times.
            for (int i = 0; i < card - 3; i++)
            {
                GenerateMinMaxMacro(instructionCompilerStatementList, fct,
                    tempOutput, this.ActualValues[i + 2], tempOutput, true);
            }
            // The last input always goes through this call. For card = 2, src1 is input 0 and is
            // copied if it wins; otherwise src1 is the temp and is left in place.
            GenerateMinMaxMacro(instructionCompilerStatementList, fct,
                card > 2 ? tempOutput : this.ActualValues[card - 2], this.ActualValues[card - 1], tempOutput, card > 2);
            // The output is written only here, from the temp, after every input has been folded
            // in.
            GenerateMC7pToMoveData(instructionCompilerStatementList, new InstructionCompilerReference(this.ActualValues[card], false),
                new InstructionCompilerReference(tempOutput, false), TypeClass.DTLTime, TypeClass.DTLTime, false, false);
        }

        /// <summary>
        /// Emits one SCONV type change per input, with a Time temp keyed by that input's UId as the
        /// first reference and the input as the second. A single negated jump to lab_1Ref follows
        /// all of them.
        /// </summary>
        protected void DTLInputValidation(IList<IInstructionCompilerStatement> instructionCompilerStatementList, int inputCount, IReference lab_1Ref)
        {
            // Carries the previous SCONV statement into InitConvertTimeOutputIfNeeded on the next
            // pass; it is null on the first pass.
            IInstructionCompilerStatement statement = null;
            for (int i = 0; i < inputCount; i++)
            {
                IReference tempOutput = CompilerTempIdentProvider.GetTempRef(this.ActualValues[i].UId, TypeClass.Time);

                statement = InitConvertTimeOutputIfNeeded(instructionCompilerStatementList,
                    TypeClass.Time, TypeClass.DTLTime, tempOutput, statement);

                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.SCONV_TypeChange);
                // The first conversion is conditional only when EN is generated; every later one
                // is always conditional, and each sets Eno.
                statement.Cond = i != 0 || this.GenerateEn;
                statement.Eno = true;
                statement.Types = new TypeClass[] { TypeClass.Time, TypeClass.DTLTime };
                statement.AddReference(tempOutput);
                statement.AddReference(this.ActualValues[i]);
                instructionCompilerStatementList.Add(statement);
            }

            //JR lab_1 ConvError:  ConvError

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.JumpRelationOrStatuses);
            // Cond together with Negated makes the jump fire when the condition is not met rather
            // than when it is.
            statement.Cond = true;
            statement.Negated = true;
            statement.AddReference(lab_1Ref);
            instructionCompilerStatementList.Add(statement);
        }

        /// <summary>
        /// Presets ActualValues[card] with a default literal only for DTLTime and Date; any other
        /// valueType emits nothing.
        /// </summary>
        protected void InitializeOutputAsNeeded(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            int card, TypeClass valueType)
        {
            //only inilialize the out if not valid data type, s.t. pass through behavior can work correctly.
            //Pay attention to that, along with the init, RLO needs to be set as expectd, 
            //s.t. the pass through behaviour in ENO conditional jump is as expected.
            if (valueType == TypeClass.DTLTime || valueType == TypeClass.Date)
            {
                //We use RLO to shortcut the MOVE instruction. 
                //so, if we shortcut the MOVE instruction, we dont't know about the state before our operation. 
                //so, resest RLO, then we the jump condition can be better evaluated.
                bool oldSetRloValue = this.GenerateSET_RLO;
                GenerateSET_RLO = false;

                // DTLTime yields a DTL literal and Date a DT literal, chosen by
                // GetDefaultTimeConstant.
                IConstant initValue = this.GetDefaultTimeConstant(valueType);
                GenerateMC7pToMoveData(instructionCompilerStatementList, new InstructionCompilerReference(this.ActualValues[card], false),
                    new InstructionCompilerReference(this.ActualValues[card].UId, initValue),
                    valueType, valueType, false, false);

                // GenerateSET_RLO is off only for this one move, and restoring it here keeps later
                // generated statements on the caller's setting.
                GenerateSET_RLO = oldSetRloValue;
            }
        }

        /// <summary>
        /// Emits a compare-and-select sequence that writes the winner of src1 and src2 into dest.
        /// For each of compareMembers[0..5], a jump on fct goes to lab_1 (keep src1) and a jump on
        /// the opposite goes to lab_2 (take src2). Equality on a member falls through to the next
        /// member. Example with fct = LessThan: if member 0 of src1 is below src2's, control
        /// reaches lab_1; if it is above, lab_2; if equal, member 1 is compared.
        /// </summary>
        protected void GenerateMinMaxMacro(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition fct,
            IReference src1, IReference src2, IReference dest, bool doNotCopySrc1 = false)
        {
            // Three labels are created on every call, because the multi-input macro calls this
            // several times into the same statement list.
            ILabel lab_1 = CompilerTempIdentProvider.CreateTempLabel();
            ILabel lab_2 = CompilerTempIdentProvider.CreateTempLabel();
            ILabel endLabel = CompilerTempIdentProvider.CreateTempLabel();

            // Label references carry UId 0, while member references below take the UId of their
            // source.
            IReference lab_1_Ref = new InstructionCompilerReference(0, lab_1);
            IReference lab_2_Ref = new InstructionCompilerReference(0, lab_2);
            IReference endLabel_Ref = new InstructionCompilerReference(0, endLabel);

            //SAVE;
            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.SaveState);
            instructionCompilerStatementList.Add(statement);

            // Indices 0 to 6 are read below, so the list must hold at least seven members.
            // Operand1 of each member addresses src1 and Operand2 addresses src2.
            IList<DTLCompareMember> compareMembers = GetDTLCompareMembers(instructionCompilerStatementList, src1, src2);

            IReference s1LDay = new InstructionCompilerReference(src1.UId, compareMembers[0].Operand1);
            IReference s2LDay = new InstructionCompilerReference(src2.UId, compareMembers[0].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = fct;
            // Member 0 is compared as UDInt, members 1 to 5 as DInt, and member 6 as LInt.
            statement.Types = new TypeClass[] { TypeClass.UDInt };
            statement.AddReference(s1LDay);
            statement.AddReference(s2LDay);
            statement.AddReference(new InstructionCompilerReference(lab_1_Ref, false));

            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            // For any fct other than LessThan or GreaterThan, this opposite jump and its five
            // siblings get Undefiniert.
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.UDInt };
            statement.AddReference(s1LDay);
            statement.AddReference(s2LDay);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            IReference s1MS = new InstructionCompilerReference(src1.UId, compareMembers[1].Operand1);
            IReference s2MS = new InstructionCompilerReference(src2.UId, compareMembers[1].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = fct;
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1MS);
            statement.AddReference(s2MS);
            statement.AddReference(new InstructionCompilerReference(lab_1_Ref, false));

            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1MS);
            statement.AddReference(s2MS);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            IReference s1US = new InstructionCompilerReference(src1.UId, compareMembers[2].Operand1);
            IReference s2US = new InstructionCompilerReference(src2.UId, compareMembers[2].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = fct;
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1US);
            statement.AddReference(s2US);
            statement.AddReference(new InstructionCompilerReference(lab_1_Ref, false));

            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1US);
            statement.AddReference(s2US);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            IReference s1DayTime = new InstructionCompilerReference(src1.UId, compareMembers[3].Operand1);
            IReference s2DayTime = new InstructionCompilerReference(src2.UId, compareMembers[3].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = fct;
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1DayTime);
            statement.AddReference(s2DayTime);
            statement.AddReference(new InstructionCompilerReference(lab_1_Ref, false));

            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1DayTime);
            statement.AddReference(s2DayTime);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            IReference s1Day = new InstructionCompilerReference(src1.UId, compareMembers[4].Operand1);
            IReference s2Day = new InstructionCompilerReference(src2.UId, compareMembers[4].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = fct;
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1Day);
            statement.AddReference(s2Day);
            statement.AddReference(new InstructionCompilerReference(lab_1_Ref, false));

            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1Day);
            statement.AddReference(s2Day);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            IReference s1Year = new InstructionCompilerReference(src1.UId, compareMembers[5].Operand1);
            IReference s2Year = new InstructionCompilerReference(src2.UId, compareMembers[5].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = fct;
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1Year);
            statement.AddReference(s2Year);
            statement.AddReference(new InstructionCompilerReference(lab_1_Ref, false));

            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.DInt };
            statement.AddReference(s1Year);
            statement.AddReference(s2Year);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            IReference s1Last = new InstructionCompilerReference(src1.UId, compareMembers[6].Operand1);
            IReference s2Last = new InstructionCompilerReference(src2.UId, compareMembers[6].Operand2);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Processor_d_Comparison);
            // The last member has only the opposite check. If it is not true, or the values are fully
            // equal, control falls through to lab_1 and src1 is kept.
            statement.Condition = GetOpositeFunction(fct);
            statement.Types = new TypeClass[] { TypeClass.LInt };
            statement.AddReference(s1Last);
            statement.AddReference(s2Last);
            statement.AddReference(new InstructionCompilerReference(lab_2_Ref, false));

            instructionCompilerStatementList.Add(statement);

            //lab_1:
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Label);
            // Reached by any fct jump, or by falling through after the last member when no
            // opposite jump fired.
            statement.AddReference(lab_1_Ref);
            instructionCompilerStatementList.Add(statement);

            // Skipped when src1 already is dest, as in the fold loop, where the move would copy
            // the temp onto itself.
            if (!doNotCopySrc1)
            {
                this.GenerateMC7pToMoveData(instructionCompilerStatementList, new InstructionCompilerReference(dest, false),
                        new InstructionCompilerReference(src1, false), TypeClass.DTLTime, TypeClass.DTLTime, false, false);
            }

            //JU end
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.JumpRelationOrStatuses);
            // Jumps past lab_2 so that dest is not overwritten with src2 after src1 was chosen.
            statement.Cond = false;
            statement.Negated = false;
            statement.AddReference(endLabel_Ref);
            instructionCompilerStatementList.Add(statement);

            //lab_2:
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Label);
            // Reached only by the opposite-condition jumps.
            statement.AddReference(lab_2_Ref);
            instructionCompilerStatementList.Add(statement);

            // The copy from src2 ignores doNotCopySrc1, because in the calls above dest is never
            // the same reference as src2.
            this.GenerateMC7pToMoveData(instructionCompilerStatementList, new InstructionCompilerReference(dest, false),
                    new InstructionCompilerReference(src2, false), TypeClass.DTLTime, TypeClass.DTLTime, false, false);

            //end:
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(MC7p.PlusOperator.Label);
            statement.AddReference(endLabel_Ref);
            instructionCompilerStatementList.Add(statement);
        }

        /// <summary>
        /// Maps DTLTime to a DTL literal and Date to a DT literal. Any other type, LDT included,
        /// gets an LDT literal. Each literal is created through CreateTempConstant with the given
        /// type.
        /// </summary>
        private IConstant GetDefaultTimeConstant(TypeClass type)
        {
            if (type == TypeClass.DTLTime)
            {
                return CompilerTempIdentProvider.CreateTempConstant("DTL#1970-01-01-00:00:00", type, true);
            }
            else if (type == TypeClass.Date)
            {
                return CompilerTempIdentProvider.CreateTempConstant("DT#1990-01-01-00:00:00", type, true);
            }
            else
            {
                //TypeClass.LDT;
                return CompilerTempIdentProvider.CreateTempConstant("LDT#1970-01-01-00:00:00", type, true);
            }
        }

        /// <summary>
        /// Swaps LessThan and GreaterThan; every other condition maps to Undefiniert.
        /// </summary>
        protected static Condition GetOpositeFunction(Condition fct)
        {

            switch (fct)
			{
                case Condition.LessThan:
                    return Condition.GreaterThan;
                case Condition.GreaterThan:
                    return Condition.LessThan;
                default:
                    return Condition.Undefiniert;
			}
        }


        #endregion //MC7p

		#endregion //Code Generation
	}
}

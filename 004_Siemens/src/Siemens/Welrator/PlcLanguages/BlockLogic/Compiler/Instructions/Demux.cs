/*
 * Emits a demultiplexer as an unrolled chain. For each of the Card outputs, it compares the
 * selector ActualValues[0] with that output's index and, when they are equal, conditionally
 * transfers ActualValues[1] into ActualValues[2 + i]. The kind of transfer depends on the
 * normalized value type: an indicator for Boolean, Assign for Byte and Word, the data-move
 * generator for structs and UDTs, and a typed Move for everything else. A non-null last operand
 * adds one more guarded transfer, and ENO adds a MinOp over the selector. Implicit output
 * conversions come first, and the EN jump and label enclose everything after them.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.State;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the IEC Demux instruction as TIA instrunction 'Demux'.
    /// </summary>
    internal class Demux : BaseInstruction
    {
        internal Demux(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generate StatementList for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Three template values are required: the Card cardinality plus the sel_type and
            // value_type operand types. Each is indexed unchecked right below.
            if (InstructionTemplates.TemplateValueCount != 3 || !InstructionTemplates.CardinalityDict.ContainsKey(@"Card") || !InstructionTemplates.OperandTypeDict.ContainsKey(@"sel_type") || !InstructionTemplates.OperandTypeDict.ContainsKey(@"value_type"))
			{
				throw new InvalidOperationException(@"Incorrect template parameters");
			}
			var selectorType = InstructionTemplates.OperandTypeDict[@"sel_type"];
			int card = InstructionTemplates.CardinalityDict[@"Card"];
			var valueType = InstructionTemplates.OperandTypeDict[@"value_type"];
			// This normalizes valueType. Boolean, Byte, Word, struct and UDT keep their type.
			// Every other type is replaced by IdentInfo.UnorderedTypeFromType, so the final Move
			// branch is typed with that unordered form.
			switch (valueType)
			{
				case StandardTypeSystem.BooleanTypeClass:
				case StandardTypeSystem.Byte:
				case StandardTypeSystem.Word:
					break;
				default:
					switch (valueType)
					{
						case StandardTypeSystem.StructType:
						case StandardTypeSystem.Udt:
							break;
						default:
							valueType = IdentInfo.UnorderedTypeFromType(valueType);
							break;
					}
					break;
			}
			// A non-null last operand slot enables the extra transfer block after the loop. When
			// that slot is null, the block is skipped.
			bool eno = ActualValues[ActualValues.Count - 1] != null;
			ILabel labelConstant = null;
            // Output conversions are generated before the EN jump, and they use the template
            // value_type rather than the normalized valueType. The EN and ENO settings are handed
            // to the conversion helper instead.
            GenerateOutputConvertsIFNeedded(instructionCompilerStatementList, InstructionTemplates.OperandTypeDict[@"value_type"]);
			// This follows the same EN pattern as elsewhere: a negated conditional jump to a fresh
			// label placed at the very end. When EN is not set, every compare and transfer below
			// is skipped.
			if (GenerateEn)
			{
				labelConstant = ((IIECPLObject)this.CompileUnit.Parent).IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.None) as ILabel;
				IInstructionCompilerStatement instructionCompilerStatement1 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
				instructionCompilerStatement1.Negated = true;
				instructionCompilerStatement1.Cond = true;
				instructionCompilerStatement1.AddReference(new InstructionCompilerReference(this.GetEnUid(), labelConstant));
				instructionCompilerStatementList.Add(instructionCompilerStatement1);
			}
			// These are the running references to the selector and the input value. The first use
			// takes ActualValues[0] and ActualValues[1] directly. Each later use wraps the
			// previous reference in a new InstructionCompilerReference, so each compare and
			// transfer gets its own reference object.
			IReference proxyOutReference0 = null;
			IReference proxyOutReference = null;
			// One compare-and-transfer pair is emitted per output. For example, Card = 3 compares
			// the selector with 0, 1 and 2 and targets ActualValues[2], [3] and [4].
			for (int i = 0; i < card; i++)
			{
				if (proxyOutReference0 == null)
				{
					proxyOutReference0 = ActualValues[0];
				}
				else
				{
					proxyOutReference0 = new InstructionCompilerReference(proxyOutReference0, false);
				}
				if (proxyOutReference == null)
				{
					proxyOutReference = ActualValues[1];
				}
				else
				{
					proxyOutReference = new InstructionCompilerReference(proxyOutReference, false);
				}
				IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
				instructionCompilerStatement.Condition = PLInterface.Condition.EqualOp;
				instructionCompilerStatement.Types = new TypeClass[]
				{
					selectorType
				};
				instructionCompilerStatement.AddReference(proxyOutReference0);
				// The index constant is created in sel_type and bound to the selector's uid, so
				// the equality compare is done in the selector type.
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(proxyOutReference0.UId, CreateTempConstantForNumber(i, selectorType)));
				instructionCompilerStatementList.Add(instructionCompilerStatement);
				// Every transfer below is emitted with Cond set. It therefore depends on the
				// compare just emitted, and it never drives ENO itself.
				if (valueType == StandardTypeSystem.BooleanTypeClass)
				{
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IndicatorOp);
					instructionCompilerStatement.Cond = true;
					instructionCompilerStatement.Eno = false;
					instructionCompilerStatement.AddReference(ActualValues[2 + i]);
					instructionCompilerStatement.AddReference(proxyOutReference);
					instructionCompilerStatementList.Add(instructionCompilerStatement);
				}
				else if (valueType == StandardTypeSystem.Byte || valueType == StandardTypeSystem.Word)
				{
					// Byte and Word are transferred by an Assign that uses valueType as both of
					// its types.
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
					instructionCompilerStatement.Cond = true;
					instructionCompilerStatement.Eno = false;
					instructionCompilerStatement.Types = new TypeClass[]
					{
						valueType,
						valueType
					};
					instructionCompilerStatement.AddReference(ActualValues[2 + i]);
					instructionCompilerStatement.AddReference(proxyOutReference);
					instructionCompilerStatementList.Add(instructionCompilerStatement);
				}
				else if (valueType == StandardTypeSystem.StructType || valueType == StandardTypeSystem.Udt)
				{
					// GenerateMC7pToMoveData can emit several statements, so every statement
					// appended from firstMoveIndex onward is made conditional on the compare.
					int firstMoveIndex = instructionCompilerStatementList.Count;
					// Struct and UDT values go through the shared data-move generator, with both
					// type arguments set to valueType and both trailing flags false.
					this.GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[2 + i], proxyOutReference, valueType, valueType, false, false);
					for (int j = firstMoveIndex; j < instructionCompilerStatementList.Count; j++)
					{
						instructionCompilerStatementList[j].Cond = true;
					}
				}
				else
				{
					// Every remaining type is moved with a single Move, typed by the unordered
					// type produced by the normalization above.
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
					instructionCompilerStatement.Cond = true;
					instructionCompilerStatement.Eno = false;
					instructionCompilerStatement.Types = new TypeClass[]
					{
						valueType
					};
					instructionCompilerStatement.AddReference(ActualValues[2 + i]);
					instructionCompilerStatement.AddReference(proxyOutReference);
					instructionCompilerStatementList.Add(instructionCompilerStatement);
				}
			}
			// This is the extra transfer into the last operand slot, preceded by a MaxOp over the
			// selector. For example, with Card = 4 the constants passed around the selector are 0
			// and 3. The transfer uses the same type-dependent branches as the loop.
			if (eno)
			{
				// This continues the reference chain. If Card is 0, the loop never ran, so the raw
				// ActualValues[0] and ActualValues[1] are used here.
				if (proxyOutReference0 == null)
				{
					proxyOutReference0 = ActualValues[0];
				}
				else
				{
					proxyOutReference0 = new InstructionCompilerReference(proxyOutReference0, false);
				}
				if (proxyOutReference == null)
				{
					proxyOutReference = ActualValues[1];
				}
				else
				{
					proxyOutReference = new InstructionCompilerReference(proxyOutReference, false);
				}
				IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MaxOp);
				instructionCompilerStatement.Types = new TypeClass[]
				{
					selectorType
				};
				// Both bounds are constants in sel_type bound to the selector's uid, and the
				// selector reference is passed between them.
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(proxyOutReference0.UId, CreateTempConstantForNumber(0L, selectorType)));
				instructionCompilerStatement.AddReference(proxyOutReference0);
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(proxyOutReference0.UId, CreateTempConstantForNumber(card - 1, selectorType)));
				instructionCompilerStatementList.Add(instructionCompilerStatement);
				if (valueType == StandardTypeSystem.BooleanTypeClass)
				{
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IndicatorOp);
					instructionCompilerStatement.Cond = true;
					instructionCompilerStatement.Eno = false;
					instructionCompilerStatement.AddReference(ActualValues[ActualValues.Count - 1]);
					instructionCompilerStatement.AddReference(proxyOutReference);
					instructionCompilerStatementList.Add(instructionCompilerStatement);
				}
				else if (valueType == StandardTypeSystem.Byte || valueType == StandardTypeSystem.Word)
				{
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Assign);
					instructionCompilerStatement.Cond = true;
					instructionCompilerStatement.Eno = false;
					instructionCompilerStatement.Types = new TypeClass[]
					{
						valueType,
						valueType
					};
					instructionCompilerStatement.AddReference(ActualValues[ActualValues.Count - 1]);
					instructionCompilerStatement.AddReference(proxyOutReference);
					instructionCompilerStatementList.Add(instructionCompilerStatement);
				}
				else if (valueType == StandardTypeSystem.StructType || valueType == StandardTypeSystem.Udt)
				{
					int firstMoveIndex = instructionCompilerStatementList.Count;
					this.GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[ActualValues.Count - 1], proxyOutReference, valueType, valueType, false, false);
					for (int j = firstMoveIndex; j < instructionCompilerStatementList.Count; j++)
					{
						instructionCompilerStatementList[j].Cond = true;
					}
				}
				else
				{
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
					instructionCompilerStatement.Cond = true;
					instructionCompilerStatement.Eno = false;
					instructionCompilerStatement.Types = new TypeClass[]
					{
						valueType
					};
					instructionCompilerStatement.AddReference(ActualValues[ActualValues.Count - 1]);
					instructionCompilerStatement.AddReference(proxyOutReference);
					instructionCompilerStatementList.Add(instructionCompilerStatement);
				}
			}
			// ENO gets a MinOp over the selector with the same bounds, 0 and Card - 1, and it
			// continues the selector reference chain once more.
			if (GenerateEno || AutomaticalENOGeneration)
			{
				if (proxyOutReference0 == null)
				{
					proxyOutReference0 = ActualValues[0];
				}
				else
				{
					proxyOutReference0 = new InstructionCompilerReference(proxyOutReference0, false);
				}
				IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MinOp);
				instructionCompilerStatement.Types = new TypeClass[]
				{
					selectorType
				};
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(proxyOutReference0.UId, CreateTempConstantForNumber(0L, selectorType)));
				instructionCompilerStatement.AddReference(proxyOutReference0);
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(proxyOutReference0.UId, CreateTempConstantForNumber(card - 1, selectorType)));
				instructionCompilerStatementList.Add(instructionCompilerStatement);
			}
			// The EN label closes the skipped region. It has to be the last statement, after the
			// extra transfer and the ENO statements.
			if (GenerateEn)
			{
				IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(this.GetEnUid(), labelConstant));
				instructionCompilerStatementList.Add(instructionCompilerStatement);
			}
		}
        /// <summary>
        /// For each operand, starts from the pre-conversion operand and checks its type against
        /// valueType. If an output conversion is needed, it emits an implicit conversion from a new
        /// reference to that pre-converted operand into the matching ActualValues slot.
        /// </summary>
        private void GenerateOutputConvertsIFNeedded(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass valueType)
        {
            // Positions 0 and 1 are never examined, and the loop bound comes from
            // PreConvertActualValues rather than ActualValues. Null entries, and entries whose
            // type needs no output conversion, are skipped.
            for (int i = 2; i < PreConvertActualValues.Count; i++)
            {
                var preConvertedValue = PreConvertActualValues[i];
                if ((preConvertedValue != null)
                    && ImplicitConvertHelper.NeedsOutputConversion(valueType, preConvertedValue.Operand.AsIOperand().Type.TypeClass))
                {
                    var actualValue = ActualValues[i];
                    Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.IConvertInfo convertInfo;
                    GenerateImplicitInputConvert(
                        instructionCompilerStatementList,
                        GenerateEn, EnIdent,
                        GenerateEno, EnoIdent,
                        new InstructionCompilerReference(preConvertedValue, false),
                        actualValue,
                        valueType,
                        out convertInfo);
                }
            }
        }

        /// <summary>
        /// This forwards to ImplicitConvertHelper and adds the source reference's uid as the final
        /// argument, which ties the generated conversion to srcRef's uid.
        /// </summary>
        private void GenerateImplicitInputConvert(
            IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            bool generateEN, IReference enIdent,
            bool generateENO, IReference enoIdent,
            IReference srcRef,
            IReference destRef,
            TypeClass templateOperandType,
            out Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.IConvertInfo convertInfo)
        {
            ImplicitConvertHelper.GenerateImplicitInputConvert(
                instructionCompilerStatementList,
                generateEN, enIdent,
                generateENO, enoIdent,
                srcRef,
                destRef,
                templateOperandType,
                out convertInfo,
                srcRef.UId);
        }
    }
}

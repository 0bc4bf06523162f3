/*
 * Emits the fill-block statement, which writes one value into a block of elements. It first checks
 * that the template provides exactly two template values, "count_type" and "value_type", and
 * throws otherwise. It then picks one of two operators: the generic FILL_BLK when the value type
 * is ANY, or FILL_BLK_N_ON_IN with an unordered form of a concrete value type. Both branches set
 * the EN/ENO flags and the no-interrupt flag in the same way, and they add the three actual
 * parameters in the same order, 2, 0 and 1.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentFactory;
using Siemens.Welrator.Lang.Types.DOLInternal.ComparisonTable;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Fill_Blk : BaseInstruction
    {
        /// <summary>
        /// Set once by the constructor and copied to the NoInterrupt flag of the emitted statement
        /// in both branches.
        /// </summary>
        private bool m_NotInterruptable;
        
        internal Fill_Blk(BaseInstructionDependency dependency, bool notInterruptable) : base(dependency)
        {
            m_NotInterruptable = notInterruptable;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The template must carry exactly two values and both keys, or the dictionary lookups
            // below would fail, so a mismatch is rejected before any statement is built.
            if (InstructionTemplates.TemplateValueCount != 2 ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("count_type") ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))            
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            var countType = InstructionTemplates.OperandTypeDict["count_type"];
            var valueType = InstructionTemplates.OperandTypeDict["value_type"];            

            IInstructionCompilerStatement statement;            
            // An ANY value has no fixed element type, so only the count type is passed to the
            // generic operator.
            if (valueType == TypeClass.PLC_ANY)
            {
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FILL_BLK);
                statement.Cond = GenerateEn;
                // ENO is produced when the user asked for it or when the base class generates it
                // automatically.
                statement.Eno = GenerateEno || AutomaticalENOGeneration;
                statement.NoInterrupt = m_NotInterruptable;
                statement.Types = new[]{ countType };                
                // Parameter 2 goes first, then 0 and 1; the operator expects its operands in this
                // order, not in declaration order.
                statement.AddReference(ActualValues[2]);
                statement.AddReference(ActualValues[0]);                
                statement.AddReference(ActualValues[1]);                
                instructionCompilerStatementList.Add(statement);
            }
            else
            {
                // A concrete value type is mapped to its unordered type before use, so for example
                // a signed and an unsigned type of the same width can end up as one operand type.
                valueType = IdentInfo.UnorderedTypeFromType(valueType);

                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FILL_BLK_N_ON_IN);
                statement.Cond = GenerateEn;
                statement.Eno = GenerateEno || AutomaticalENOGeneration;
                statement.NoInterrupt = m_NotInterruptable;
                // Unlike the ANY branch, this operator needs the element type as well as the count
                // type, with the element type first.
                statement.Types = new[] { valueType, countType };
                statement.AddReference(ActualValues[2]);
                statement.AddReference(ActualValues[0]);
                statement.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(statement);               
            }
        }

        
    }
}

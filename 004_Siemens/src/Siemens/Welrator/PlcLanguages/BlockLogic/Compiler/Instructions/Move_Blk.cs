/*
 * Emits a block move of a counted number of elements. It requires exactly two template values,
 * "count_type" and "value_type", and throws otherwise. When the value type is ANY it emits
 * MOVE_BLK with only the count type. For a concrete value type it emits MOVE_BLK_N with the
 * element's basic type and the count type; a type with signedness is first mapped to its unordered
 * type. Both forms copy the no-interrupt flag, set the EN/ENO flags the same way, and add
 * parameters 2, 0 and 1 in that order.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.ComparisonTable;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Move_Blk : BaseInstruction
    {
        /// <summary>
        /// Fixed at construction and copied into NoInterrupt of the emitted statement in both
        /// branches.
        /// </summary>
        private bool m_NotInterruptable;

        internal Move_Blk(BaseInstructionDependency dependency, bool notInterruptable) : base(dependency)
        {
            m_NotInterruptable = notInterruptable;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            TypeClass countType, valueType;

            // TryGetValue assigns both types during the check, so they are ready for use once the
            // check passes.
            if (InstructionTemplates.TemplateValueCount != 2 ||
                !InstructionTemplates.OperandTypeDict.TryGetValue("count_type", out countType) ||
                !InstructionTemplates.OperandTypeDict.TryGetValue("value_type", out valueType))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            IInstructionCompilerStatement moveStatement;
            if (valueType == TypeClass.PLC_ANY)
            {
                moveStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_BLK);
                moveStatement.Cond = GenerateEn;
                moveStatement.Eno = GenerateEno || AutomaticalENOGeneration;
                moveStatement.NoInterrupt = m_NotInterruptable;
                moveStatement.Types = new[] { countType };
                moveStatement.AddReference(ActualValues[2]);
                moveStatement.AddReference(ActualValues[0]);
                moveStatement.AddReference(ActualValues[1]);                
                instructionCompilerStatementList.Add(moveStatement);
            }
            else
            {
                // Only types with signedness are mapped to their unordered form; types whose
                // signedness is NA keep their own type.
                if (IdentInfo.GetSignedness(valueType) != IdentInfo.Signedness.NA)
                {
                    valueType = IdentInfo.UnorderedTypeFromType(valueType);
                }

                IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_BLK_N);
                statement.Cond = GenerateEn;
                statement.Eno = GenerateEno || AutomaticalENOGeneration;
                statement.NoInterrupt = m_NotInterruptable;                
                // The element type is reduced to its basic type before being placed ahead of the
                // count type.
                statement.Types = new[] { PlusExpandUtilities.GetBasicType(valueType), countType };                
                statement.AddReference(ActualValues[2]);
                statement.AddReference(ActualValues[0]);
                statement.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(statement);
            }
        }        
    }
}

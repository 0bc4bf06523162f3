/*
 * Compiles the single-value MOVE instruction by passing parameter 0 as the source and parameter 1
 * as the destination to the base data-move generator. The template must have exactly one template
 * value and either a "Card" or a "value_type" entry, and a "Card" other than 1 is rejected. For
 * FBD only, when source and destination base types differ, an implicit pair converter may replace
 * either type before the move is generated. Subclasses reuse this logic with extra flags.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InternalInterfaces;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Move : BaseInstruction
    {
        internal Move(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// The ENO-relevant variant also switches off automatic ENO generation on the shared
        /// dependency, so this affects any later use of that dependency object.
        /// </summary>
        internal Move(BaseInstructionDependency dependency, bool isENORelevant) : base(dependency)
        {
            m_IsENORelevant = isENORelevant;
            //disable the base eno generation for instructions like FILL transferring the eno
            dependency.SetAutomaticalEnoGenerationFalse();
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Because && binds tighter than ||, this throws when the template value count is not
            // 1, or when neither "Card" nor "value_type" is present; having only one of the two is
            // enough.
            if (InstructionTemplates.TemplateValueCount != 1 ||
                !InstructionTemplates.CardinalityDict.ContainsKey("Card") &&
                !InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            // A template without "Card" skips this check; for example, a "Card" of 2 throws
            // NotSupportedException.
            if (InstructionTemplates.CardinalityDict.ContainsKey("Card") &&
                InstructionTemplates.CardinalityDict["Card"] != 1)
            {
                throw new NotSupportedException("MOVE with cardinality !=1 is not supported");
            }

            var sourceType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(ActualValues[0].Operand);
            var destType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(ActualValues[1].Operand);

            // Outside FBD, or when the types already match, the base types are passed through
            // unchanged.
            if (CompileUnit.ProgrammingLanguage == ProgrammingLanguage.FBD && sourceType != destType)
            {
                // A null converter means no implicit pairing is known, and both types stay as they
                // were.
                var converter = ImplicitConvertHelper.GetPairConverter(sourceType, destType);
                if (converter != null)
                {
                    if (converter.SrcType != sourceType)
                    {
                        sourceType = converter.SrcType; //left operand was converted
                    }

                    if (converter.DestType != destType)
                    {
                        destType = converter.DestType; //right operand was converted
                    }
                }
            }

            // Destination first, then source, and the types in the same destination-then-source
            // order.
            GenerateMC7pToMoveData(instructionCompilerStatementList,
                ActualValues[1],
                ActualValues[0],
                destType, sourceType);
        }
    }
}

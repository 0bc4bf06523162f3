using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{

    /// <summary>
    /// "Convert" instruction
    /// </summary>
    internal class Convert : BaseInstruction
    {
        /// <summary>
        /// Instruction C'tor
        /// </summary>
        /// <param name="dependency">used to initialize the base class</param>
        internal Convert(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generate code for target platform MC7Plus.
        /// </summary>
        /// <param name="instructionCompilerStatementList">List to fill with new generated InstructionCompilerStatements</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // A conversion needs exactly the source type and the destination type from the
            // template.
            if (InstructionTemplates.TemplateValueCount != 2 || !InstructionTemplates.OperandTypeDict.ContainsKey("src_type") || !InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
            {
                throw new System.InvalidOperationException("Incorrect template parameters");
            }
            TypeClass type = InstructionTemplates.OperandTypeDict["src_type"];
            TypeClass type2 = InstructionTemplates.OperandTypeDict["dest_type"];
            // The argument order is destination first, so the value moves from ActualValues[0],
            // typed as src_type, to ActualValues[1], typed as dest_type.
            GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1], ActualValues[0], type2, type, destPointerTypeSafe: false, srcPointerTypeSafe: false);
        }
    }
}

/*
 * Lowers S_MOVE by checking for two template types and handing the whole move to
 * GenerateMC7pToMoveData, which appends its own statements. Although the class derives from
 * StringInstruction, it does not call ConvertToString.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

    internal class S_Move : StringInstruction
    {
        internal S_Move(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass srcType = this.InstructionTemplates.OperandTypeDict["src_type"];
            TypeClass destType = this.InstructionTemplates.OperandTypeDict["dest_type"];

            // Argument order is destination ActualValues[1], then source ActualValues[0], then
            // destination type before source type. Mid uses the same order for its integer
            // conversions.
            this.GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1], ActualValues[0], destType, srcType, false, false);
        }
    }
}

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Shared code generation for shift and rotate; subclasses only supply the operator.
    /// </summary>
    internal class ShiftRotateInstruction : BaseInstruction
    {
        private PlusOperator m_operator;

        internal ShiftRotateInstruction(PlusOperator plusOperator, BaseInstructionDependency dependency)
            : base(dependency)
        {
            this.m_operator = plusOperator;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Two template values, "value_type" and "n_type", are required; both are indexed
            // directly below.
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("value_type") ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("n_type"))
            {
                // das ist ein interner Fehler, der eigentlich nie auftreten drfte
                // Liegt vermutlich an einem falsch erzeugten Templete Code fr den Befehl
                throw new System.InvalidOperationException("Incorrect template parameters");
            }

            var ntypclass = this.InstructionTemplates.OperandTypeDict["n_type"];
            var typeclass = this.InstructionTemplates.OperandTypeDict["value_type"];

            // only unordered types (TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD and TypeClass.LWORD) are allowed according to the addin documentation.
            // therefore convert it in unordered type if someone try to use an address register
            if(this.m_operator != PlusOperator.ShiftRightIntegerOperation)
            {
                typeclass = IdentInfo.UnorderedTypeFromType(typeclass);
            }

            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(this.m_operator);
            statement.Cond = this.GenerateEn;
            statement.Eno = this.GenerateEno || AutomaticalENOGeneration;
            // The type order is the value type and then the count type, matching the references to
            // the result, ActualValues[0] and ActualValues[1].
            statement.Types = new TypeClass[] { typeclass, ntypclass };
            statement.AddReference(this.ActualValues[2]);
            statement.AddReference(this.ActualValues[0]);
            statement.AddReference(this.ActualValues[1]);
            instructionCompilerStatementList.Add(statement);
        }
    }
}

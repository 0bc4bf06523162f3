/*
 * Builds one MC7plus conversion statement from an instruction template with a source and a
 * destination type. RealConvert checks the template, creates a statement for the operator it was
 * given, sets its condition and ENO flags, attaches types and operand references, and appends it
 * to the caller's list. Round and Trunc only choose that operator.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class RealConvert : BaseInstruction
    {
        private readonly PlusOperator m_Operator;

        internal RealConvert(PlusOperator plusOperand, BaseInstructionDependency dependency) : base(dependency)
        {
            this.m_Operator = plusOperand;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Needs exactly two template values plus both src_type and dest_type entries; anything
            // else throws before a statement is built.
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }
            IInstructionCompilerStatement s = PlusStatementsGenerator.CreateInstructionCompilerStatement(this.m_Operator);
            s.Cond = base.GenerateEn;
            // ENO is produced when explicitly requested or when automatic ENO generation is on.
            s.Eno = base.GenerateEno || base.AutomaticalENOGeneration;                    
            // Types put dest_type first, and references add ActualValues index 1 before index 0,
            // so both lists run in reverse of the source-then-destination order.
            s.Types = new TypeClass[]
            {  base.InstructionTemplates.OperandTypeDict["dest_type"],
                base.InstructionTemplates.OperandTypeDict["src_type"]
            };
            s.AddReference(base.ActualValues[1]);
            s.AddReference(base.ActualValues[0]);
            instructionCompilerStatementList.Add(s);
        }
    }

    /// <summary>
    /// Emits the ROUND operator through the shared RealConvert generation.
    /// </summary>
    internal class Round
        : RealConvert
    {
        internal Round(BaseInstructionDependency dependency) : base(PlusOperator.ROUND, dependency)
        { }
    }

    /// <summary>
    /// Emits the TRUNC operator through the shared RealConvert generation.
    /// </summary>
    internal class Trunc
        : RealConvert
    {
        internal Trunc(BaseInstructionDependency dependency) : base(PlusOperator.TRUNC, dependency)
        { }
    }
}

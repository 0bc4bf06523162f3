/*
 * Turns block-logic instructions into lists of PLUS statements. Each class derives from
 * BaseInstruction and overrides GenerateMC7p, which builds statements through
 * PlusStatementsGenerator.CreateInstructionCompilerStatement, attaches operands from ActualValues
 * with AddReference and appends the statements to the caller's list. The bit logic classes that
 * take an operand require exactly one and throw BlockLogicException otherwise, and every bit logic
 * class clears m_IsENORelevant in its constructor. The math classes first check
 * InstructionTemplates and throw InvalidOperationException on a wrong template count or a missing
 * key. They then copy the EN/ENO flags into the statement and reference the output operand before
 * the inputs.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region .NET Framework

    // Base Instructions
    internal class L : BaseInstruction
    {
        /// <summary>
        /// Unlike the bit logic classes below, L overrides IsENORelevant instead of clearing
        /// m_IsENORelevant. It reads three operands without checking ActualValues.Count, so at
        /// least three entries must be present.
        /// </summary>
        internal L(BaseInstructionDependency dependency) : base(dependency)
        { }

        internal override bool IsENORelevant { get { return false; } }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // First statement: an Oub with a single Unsigned8 type and condition UU that
            // references the first two operands in their ActualValues order.
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Oub);
            inst.Types = new TypeClass[] { TypeClass.Unsigned8 };
            inst.Condition = Condition.UU;
            inst.AddReference(ActualValues[0]);
            inst.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(inst);

            // The second statement reuses the inst variable for a St on the third operand. It is
            // appended after the Oub, so the list keeps that order. No type or condition is set on
            // it.
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.St);
            inst.AddReference(ActualValues[2]);
            instructionCompilerStatementList.Add(inst);
        }
    }

    // Bit Logic Instructions
    internal class An_Bool : BaseInstruction
    {
        public An_Bool(BaseInstructionDependency dependency) : base(dependency)
        {
            // Clears the base-class flag for this instruction; every bit logic class in this group
            // does the same in its constructor, while the math classes leave it untouched.
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one operand is allowed. Zero or two operands fail here before any statement
            // is created, so the caller's list is left unchanged on error.
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.An);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class A_Bool : BaseInstruction
    {
        public A_Bool(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.A);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class Clr_Rlo : BaseInstruction
    {
        /// <summary>
        /// Clr_Rlo takes no operand and checks no count, so any entries in ActualValues are
        /// ignored. The Clr statement carries no references.
        /// </summary>
        public Clr_Rlo(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Clr);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class Ld_Bool : BaseInstruction
    {
        public Ld_Bool(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if(ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            // Ld_Bool maps to the L operator, with the checked operand attached as its only
            // reference.
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class On_Bool : BaseInstruction
    {
        public On_Bool(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.On);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class O_Bool : BaseInstruction
    {
        public O_Bool(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.O);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class Set : BaseInstruction
    {
        public Set(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            // The Set operator gets the single checked operand as its only reference, the same
            // shape as A_Bool and O_Bool.
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Set);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class Set_Rlo : BaseInstruction
    {
        public Set_Rlo(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Emits a Stp statement with no references. As with Clr_Rlo, the operand count is not
            // checked.
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Stp);
            instructionCompilerStatementList.Add(inst);
        }
    }
    internal class St : BaseInstruction
    {
        public St(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            // The same St statement that L appends as its second step, here for one checked
            // operand.
            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.St);
            inst.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(inst);
        }
    }

    // Math Instructions 
    internal class Abs : BaseInstruction
    {
        /// <summary>
        /// Operands come in ActualValues order input then output: index 0 is In and index 1 is Out.
        /// The count is not checked, so both must be present.
        /// </summary>
        internal Abs(BaseInstructionDependency dependency) : base(dependency)
        { }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // we expect one input (In) and one output (Out)
            if (InstructionTemplates.TemplateValueCount != 1 || !InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
                throw new InvalidOperationException("Incorrect template parameters");

            IInstructionCompilerStatement instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Abs);

            // Cond follows GenerateEn. Eno is set when either GenerateEno or
            // AutomaticalENOGeneration is true; for example, GenerateEno false with automatic
            // generation true still gives Eno true. The other math classes set both flags the same
            // way.
            instruction.Cond = GenerateEn;
            instruction.Eno = GenerateEno || AutomaticalENOGeneration;
            // The value_type entry is read with the indexer only after the ContainsKey check above
            // has passed, so the key is known to exist here.
            instruction.Types = new TypeClass[] { InstructionTemplates.OperandTypeDict["value_type"] };

            // Out = abs(In)
            instruction.AddReference(ActualValues[1]);
            // The output reference is added first and the input second, the reverse of their order
            // in ActualValues.
            instruction.AddReference(ActualValues[0]);

            instructionCompilerStatementList.Add(instruction);
        }
    }
    internal class Add : BaseInstruction
    {
        internal Add(BaseInstructionDependency dependency) : base(dependency)
        { }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {

            // Receives SrcType through TryGetValue in the guard below and is then replaced by its
            // math type before use.
            TypeClass typeClass;
            
            // we expect two inputs (In1, In2), al least one output (Out) and a cardinality of 2 
            if (InstructionTemplates.TemplateValueCount != 2
                || !InstructionTemplates.CardinalityDict.ContainsKey("Card")
                || !InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out typeClass))
                throw new InvalidOperationException("Incorrect template parameters");

            // The Card key is known to exist after the guard. A cardinality of 3, for example,
            // passes the guard but is rejected here with NotSupportedException.
            if (InstructionTemplates.CardinalityDict["Card"] != 2)
                throw new NotSupportedException("ADD with cardinality !=2 is not supported");

            // determine type class
            typeClass = CompilerUtility.MathTypeFromType(typeClass);

            // generate PLUS-statement
            IInstructionCompilerStatement instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Add);
 
            instruction.Cond = GenerateEn;
            instruction.Eno = GenerateEno || AutomaticalENOGeneration;
            // Types carries the type returned by CompilerUtility.MathTypeFromType, not the raw
            // SrcType from the template.
            instruction.Types = new TypeClass[] { typeClass };

            // Out = In1 + In2
            instruction.AddReference(ActualValues[2]);
            // References are Out (index 2), then In1 (index 0), then In2 (index 1). ActualValues
            // must hold at least three entries, since no count is checked.
            instruction.AddReference(ActualValues[0]);
            instruction.AddReference(ActualValues[1]);

            // add instruction
            instructionCompilerStatementList.Add(instruction);
        }
    }
    internal class Div : BaseInstruction
    {
        internal Div(BaseInstructionDependency dependency) : base(dependency)
        { }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {

            // we expect one template parameter (SrcType)
            if (InstructionTemplates.TemplateValueCount != 1
                || !InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
                throw new InvalidOperationException("Incorrect template parameters");

            // generate PLUS-statement
            IInstructionCompilerStatement instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Div);

            instruction.Cond = GenerateEn;
            instruction.Eno = GenerateEno || AutomaticalENOGeneration;
            // SrcType goes into Types as read from the template, with no MathTypeFromType step as
            // in Add.
            instruction.Types = new TypeClass[] { InstructionTemplates.OperandTypeDict["SrcType"] };

            // Out = In1 / In2
            instruction.AddReference(ActualValues[2]);
            // Reference order matches Add: the result first, then the dividend In1 and the divisor
            // In2.
            instruction.AddReference(ActualValues[0]);
            instruction.AddReference(ActualValues[1]);

            // add instruction
            instructionCompilerStatementList.Add(instruction);
        }
    }
    internal class Expt : BaseInstruction
    {
        internal Expt(BaseInstructionDependency dependency) : base(dependency)
        { }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Both types come from the template. srcTypeClass may be replaced by its unsigned
            // counterpart before the operator is chosen, while destTypeClass is used unchanged.
            TypeClass destTypeClass, srcTypeClass;

            // we expect two template parameters (DestType, SrcType)
            if (InstructionTemplates.TemplateValueCount != 2
                || !InstructionTemplates.OperandTypeDict.TryGetValue("DestType", out destTypeClass)
                || !InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out srcTypeClass))
                throw new InvalidOperationException("Incorrect template parameters");

            // EXPT must be unsigned types as operands
            if (IdentInfo.IsUnorderedType(srcTypeClass))
                srcTypeClass = IdentInfo.UnsignedTypeFromType(srcTypeClass);

            // The branch is chosen on the source type after that conversion. Real or LReal select
            // Expt with only the destination type; for example, DestType LReal and SrcType Real
            // give Types {LReal}. Any other source type selects ExptExpanded.
            if (srcTypeClass == TypeClass.Real || srcTypeClass == TypeClass.LReal)
            {
                // generate PLUS-statement
                IInstructionCompilerStatement instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Expt);

                instruction.Cond = GenerateEn;
                instruction.Eno = GenerateEno || AutomaticalENOGeneration;
                instruction.Types = new TypeClass[] { destTypeClass };

                // Out = In1 ** In2
                instruction.AddReference(ActualValues[2]);
                // Out is referenced first (index 2), then the base In1 (index 0) and the exponent
                // In2 (index 1). The other branch uses the same order.
                instruction.AddReference(ActualValues[0]);
                instruction.AddReference(ActualValues[1]);

                // add instruction
                instructionCompilerStatementList.Add(instruction);
            }
            else
            {
                // EXPT_I_INT
                // In short: generic EXPT instruction takes 2 types and chooses _I_INT instruction implementation

                // generate PLUS-statement
                IInstructionCompilerStatement instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ExptExpanded);

                instruction.Cond = GenerateEn;
                instruction.Eno = GenerateEno || AutomaticalENOGeneration;
                // ExptExpanded carries two types, the destination first and then the possibly
                // converted source type, so the instruction sees both operand types, not just the
                // result type.
                instruction.Types = new TypeClass[] { destTypeClass, srcTypeClass };

                // Out = In1 ** In2
                instruction.AddReference(ActualValues[2]);
                // Same reference order as the Real/LReal branch: result, base, exponent. Three
                // entries in ActualValues are required here as well.
                instruction.AddReference(ActualValues[0]);
                instruction.AddReference(ActualValues[1]);

                // add instruction
                instructionCompilerStatementList.Add(instruction);
            }
        }
    }

    #endregion
}

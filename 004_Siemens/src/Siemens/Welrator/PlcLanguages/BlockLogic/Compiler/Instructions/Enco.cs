using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the IEC Encode instruction as TIA instrunction 'Enco'.
    /// </summary>
    internal class Enco : BaseInstruction
    {
        internal Enco(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generate StatementList for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (InstructionTemplates.TemplateValueCount != 1 || !InstructionTemplates.OperandTypeDict.ContainsKey(@"src_type"))
            {
                throw new InvalidOperationException(@"Incorrect template parameters");
            }

            // the ident manager always delivers a signed type for any source type
            // so need convert this signed data type to the unsigned data type to encode uid ENCO
            TypeClass typecalss = IdentInfo.UnsignedTypeFromType(CompilerUtility.BaseTypeFromIdentForInstructionCompiler(ActualValues[1].Operand));

            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EncodeOp);
            instructionCompilerStatement.Cond = GenerateEn;
            instructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
            // Types lists the unsigned output type first, then the template source type.
            instructionCompilerStatement.Types = new TypeClass[] { typecalss, InstructionTemplates.OperandTypeDict[@"src_type"] };
            // The output, ActualValues[1], comes first, then the input bit string,
            // ActualValues[0].
            instructionCompilerStatement.AddReference(ActualValues[1]);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(instructionCompilerStatement);

        }
    }
}

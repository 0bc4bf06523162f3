/*
 * Compiles a Tcs instruction into one PFC_ENABLE statement over its single operand, typed by the
 * template's "SrcType" entry.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives

    using System.Collections.Generic;
    using Lang.Types.DOLExternal.TypeSystem;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

    #endregion

    internal class Tcs : BaseInstruction
    {
        public Tcs(BaseInstructionDependency dependency)
            : base(dependency)
        {
            m_IsENORelevant = false;
        }

        #region implements IGenerateMc7plus

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Both checks raise BlockLogicException. The operand count is checked before the
            // templates, so a wrong count is reported even when the templates are also wrong.
            if ( this.ActualValues.Count != 1 )
            {
                throw new BlockLogicException("Wrong amount of operands");
            }

            // The key is "SrcType", spelled differently from the "src_type" key the counter
            // instructions check; exactly one template value is also required.
            if ( this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.OperandTypeDict.ContainsKey( "SrcType" ) )
            {
                throw new BlockLogicException("Incorrect template parameters");
            }

            TypeClass typeClass = this.InstructionTemplates.OperandTypeDict["SrcType"];

            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_ENABLE);
            instructionCompilerStatement.AddReference(this.ActualValues[0]);
            instructionCompilerStatement.Types = new TypeClass[] { typeClass };

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
        #endregion
    }
}

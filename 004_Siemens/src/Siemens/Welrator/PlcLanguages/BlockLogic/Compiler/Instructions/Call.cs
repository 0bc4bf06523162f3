/*
 * Turns a call instruction into one PFC_CALL statement. It takes the call description from the
 * instruction templates and records whether ENO is wired or generated automatically. The statement
 * is marked conditional when EN is connected, and every actual parameter is attached as a
 * reference in list order.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

    #endregion

    internal class Call : BaseInstruction
    {
        #region ctor

        public Call(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }
        #endregion

        #region methods

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one template value and a "callInfo" entry are required; anything else stops
            // compilation with InvalidOperationException before a statement is built.
            if ( this.InstructionTemplates.TemplateValueCount != 1 || !this.InstructionTemplates.CallInfoDict.TryGetValue( "callInfo", out var callInfo ) )
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            // ENOConnected is set on the template's call info before that object is attached to
            // the statement.
            callInfo.ENOConnected = ( this.EnoIdent != null ) || this.AutomaticalENOGeneration;

            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement( PlusMC7plus.PFC_CALL);
            instructionCompilerStatement.CallInfo = callInfo;
            instructionCompilerStatement.Cond = this.EnIdent != null;

            for ( int i = 0 ; i < this.ActualValues.Count ; i++ )
            {
                instructionCompilerStatement.AddReference(this.ActualValues[i]);
            }

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        #endregion
    }
}

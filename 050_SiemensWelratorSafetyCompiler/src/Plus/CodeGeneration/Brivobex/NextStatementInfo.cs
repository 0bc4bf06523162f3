/*
 * Records one nested statement found in deep text: its position and length, the statement adapter,
 * and the statement's own deep text, which converters rescan to get its inner elements.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class NextStatementInfo : NextElementInfoBase, INextStatementInfo
    {
        public NextStatementInfo(
            bool isValid,
            int pos, 
            int len, 
            IFailsafeBrivobexStatementAdapter statement,
            string deepText)
            : base(isValid, pos, len)
        {
            // Statement and deepText are required only when valid; the invalid info that
            // StatementScanner produces after the last child carries nulls for both.
            if (statement == null & isValid)
            {
                throw new ArgumentNullException("statement");
            }
            if (deepText == null & isValid)
            {
                throw new ArgumentNullException("deepText");
            }

            this.Statement = statement;
            this.DeepText = deepText;
        }
        
        public override T Accept<T>(INextElementInfoVisitor<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this);
        }
        public IFailsafeBrivobexStatementAdapter Statement { get; }

        public string DeepText { get; }
    }
}

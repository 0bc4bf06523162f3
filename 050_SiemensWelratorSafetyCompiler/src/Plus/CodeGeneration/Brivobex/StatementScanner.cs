/*
 * Walks the child statements of a base statement in sibling order and locates each child's deep
 * text inside the base statement's deep text. The constructor primes CurrentStatement with the
 * first child. Each GotoNextStatement call then locates the next child, searching only after the
 * end of the previous one, so children must appear in order and without overlap.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class StatementScanner : ScannerBase, IStatementScanner
    {
        private IFailsafeBrivobexStatementAdapter m_NextStatement;
        private int m_NextStatementPos;
        
        public INextStatementInfo CurrentStatement { get; private set; }
        
        public StatementScanner(
            INextElementInfoFactory elementFactory,
            string deepText,
            IFailsafeBrivobexStatementAdapter baseStatement)
            : base(elementFactory, deepText)
        {
            if (baseStatement == null)
            {
                throw new ArgumentNullException("baseStatement");
            }

            m_NextStatement = baseStatement.FirstChild;
            m_NextStatementPos = 0;
            GotoNextStatement(); //to next statement
        }
        
        public void GotoNextStatement()
        {
            if (m_NextStatement == null)
            {
                // Once the children are exhausted, CurrentStatement is invalid, which the adapter
                // scanner treats as no statement pending.
                this.CurrentStatement = ElementInfoFactory.CreateStatementInfo(false, 0, 0, null, null); //invalid
            }
            else
            {
                string statementText = m_NextStatement.DeepText;
                // The ordinal search starts at the end of the previous child; a child with empty
                // text would be found at once with length 0, which the info constructor rejects.
                int statementPos = this.DeepText.IndexOf(statementText, m_NextStatementPos, StringComparison.Ordinal);
                if (statementPos == -1)
                {
                    // A child text that is not found after the previous child stops the scan, and
                    // both texts go into the message.
                    throw new ElementTreeBuilderScanException("Expected statement not found!\r\n" + statementText + "\r\n######Within:" + this.DeepText + "\r\n");    
                }
                var statementLength = statementText.Length;

                m_NextStatementPos = statementPos + statementLength;
                this.CurrentStatement = ElementInfoFactory.CreateStatementInfo(true, statementPos, statementLength, m_NextStatement, statementText);
                m_NextStatement = m_NextStatement.NextSib;
            }
        }
    }
}

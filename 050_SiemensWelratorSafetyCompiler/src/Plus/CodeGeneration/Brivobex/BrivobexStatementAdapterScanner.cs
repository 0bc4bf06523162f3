/*
 * Splits a statement's deep text into a gapless sequence of element infos: nested child
 * statements, operand occurrences and plain text fragments between them. GetElements runs one
 * statement scanner and one operand scanner over the same text. At each position it asks
 * PickNextElementInfo what starts there, checks that the answer lands exactly there, and advances
 * by its length. GetElements is an iterator, so the scanners are created and every check runs only
 * as the caller enumerates. The final completeness check runs only if the sequence is read to its
 * end.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class BrivobexStatementAdapterScanner : IBrivobexStatementAdapterScanner
    {

        private readonly IScannerFactory m_ScannerFactory;
        private readonly INextElementInfoFactory m_ElementInfoFactory;

        public BrivobexStatementAdapterScanner(
            IScannerFactory scannerFactory,
            INextElementInfoFactory elementInfoFactory)
        {
            if (scannerFactory == null)
            {
                throw new ArgumentNullException("scannerFactory");
            }
            if (elementInfoFactory == null)
            {
                throw new ArgumentNullException("elementInfoFactory");
            }

            m_ScannerFactory = scannerFactory;
            m_ElementInfoFactory = elementInfoFactory;
        }

        public IEnumerable<INextElementInfo> GetElements(IFailsafeBrivobexStatementAdapter brivobexStatement, string deepText)
        {
            int position = 0;
            int overalLength = deepText.Length;
            
            IOperandScanner operandScanner = m_ScannerFactory.CreateOperandScanner(deepText, brivobexStatement);
            IStatementScanner statementScanner = m_ScannerFactory.CreateStatementScanner(deepText, brivobexStatement);

            while (position < overalLength)
            {
                INextElementInfo elementInfo = 
                    PickNextElementInfo(operandScanner, deepText, position, overalLength, statementScanner);
                
                // Each element must be valid and start exactly where the previous one ended,
                // otherwise a scan exception stops the enumeration; so the emitted elements tile
                // the text from 0 without gaps or overlaps.
                VerifyElement(position, elementInfo);
                position += elementInfo.Length;
                yield return elementInfo;
            }
            
            // Runs after the last element and fails if the position overshot the text or if a
            // child statement is still pending, meaning its text was never reached at the expected
            // place.
            VerifyAllRead(statementScanner, overalLength, position);
        }

        private void VerifyAllRead(IStatementScanner statementScanner, int overalLength, int position)
        {
            if (statementScanner == null)
            {
                throw new ArgumentNullException("statementScanner");
            }
            if (position > overalLength)
            {
                throw new ElementTreeBuilderScanException(
                    string.Format("position={0}, but length={1}", position, overalLength));
            }
            if (statementScanner.CurrentStatement.IsValid)
            {
                throw new ElementTreeBuilderScanException(
                    "Not all statements have been parsed!");
            }
        }

        private void VerifyElement(int position, INextElementInfo elementInfo)
        {
            if (!elementInfo.IsValid)
            {
                throw new ElementTreeBuilderScanException(
                    string.Format("element is invalid! {0} at {1}", elementInfo.GetType(), position));
            }
            if (elementInfo.Position != position)
            {
                throw new ElementTreeBuilderScanException(
                    string.Format("element is at incorrect position! {0} at {1} (planned {2})", elementInfo.GetType(), elementInfo.Position, position));
            }
        }

        /// <summary>
        /// Statements take precedence: if the pending child statement starts at position, it is
        /// emitted and the statement scanner advances. Otherwise the operand scanner moves to the
        /// first occurrence at or after position. Invalid infos carry a position beyond any index,
        /// so Math.Min picks whichever real one comes first. Trace for "x := a;" with operand a and
        /// no children: position 0 gives fragment "x := " (0..5), and position 5 gives operand a.
        /// At position 6 no further a is found, both positions are out of range, and fragment ";"
        /// ends the text.
        /// </summary>
        private INextElementInfo PickNextElementInfo(
            IOperandScanner operandScanner,
            string deepText,
            int position,
            int overalLength,
            IStatementScanner statementScanner)
        {
            int nextStatementPos =  statementScanner.CurrentStatement.Position;
            INextElementInfo ret;
            if (nextStatementPos == position) //next is a statement
            {
                ret = HandleStatement(statementScanner);
            }
            else //next is not a statement
            {
                operandScanner.GotoNextOperand(position);
                int operandPos = operandScanner.CurrentOperand.Position;
                int minPos = Math.Min(nextStatementPos, operandPos);

                ret = 
                    minPos > position
                    ? //some fragment up to the next statement or however long the whole text is
                        HandleFragment(minPos, deepText, position, overalLength)
                    : //the next operand is the next item
                        HandleOperand(operandScanner);
            }
            return ret;
        }

        private INextElementInfo HandleOperand(IOperandScanner operandScanner)
        {
            return operandScanner.CurrentOperand;
        }

        private INextElementInfo HandleFragment(int nextOccurence, string deepText, int position, int overalLength)
        {
            // Capping at overalLength covers the case where neither a statement nor an operand
            // remains and minPos lies far beyond the text.
            var fragmentLength = (Math.Min(overalLength, nextOccurence) - position);
            return
                m_ElementInfoFactory.CreateFragmentInfo(
                    true, 
                    position, 
                    fragmentLength,
                    deepText.Substring(position, fragmentLength));
        }

        private INextStatementInfo HandleStatement(IStatementScanner statementScanner)
        {
            var ret = statementScanner.CurrentStatement;
            // The statement is read before advancing because GotoNextStatement replaces
            // CurrentStatement.
            statementScanner.GotoNextStatement();
            return ret;
        }
    }
}

/*
 * Acts as both the element info factory and the scanner factory, creating new info objects and new
 * operand and statement scanners on each call. The adapter scanner is created once and returned on
 * every later call, with this instance passed as both of its factories. Sharing it works because
 * the adapter scanner keeps no per-scan state and creates its scanners inside each GetElements
 * enumeration.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class ScannerAndInfoFactory : INextElementInfoFactory, IScannerFactory
    {
        public INextFragmentInfo CreateFragmentInfo(bool isValid, int pos, int len, string text)
        {
            return new NextFragmentInfo(isValid, pos, len, text);
        }

        public INextOperandInfo CreateOperandInfo(bool isValid, int pos, int len, IBrivobexOperandAdapter operand, string text)
        {
            return new NextOperandInfo(isValid, pos, len, operand, text);
        }

        public INextStatementInfo CreateStatementInfo(bool isValid, int pos, int len, IFailsafeBrivobexStatementAdapter statement, string deepText)
        {
            return new NextStatementInfo(isValid, pos, len, statement, deepText);
        }

        private IBrivobexStatementAdapterScanner m_AdapterScanner;

        public IBrivobexStatementAdapterScanner CreateAdapterScanner()
        {
            if (m_AdapterScanner == null)
            {
                m_AdapterScanner = new BrivobexStatementAdapterScanner(this, this);
            }
            return m_AdapterScanner;
        }

        public IOperandScanner CreateOperandScanner(string deepText, IFailsafeBrivobexStatementAdapter baseStatement)
        {
            // Operand and statement scanners hold a cursor into one text, so each scan needs its
            // own instance.
            return new OperandScanner(this, deepText, baseStatement);
        }

        public IStatementScanner CreateStatementScanner(string deepText, IFailsafeBrivobexStatementAdapter baseStatement)
        {
            return new StatementScanner(this, deepText, baseStatement);
        }
    }
}

/*
 * Walks a parser's modules by index and reads the parser's Count and indexer on each call, so
 * modules added or cleared later are seen on the next step. Current is null before the first
 * MoveNext and after the end. Dispose does nothing and leaves the parser untouched.
 */
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    /// <summary>Steps through the modules of a parsed configuration; <see cref="Reset"/> starts again before the first.</summary>
    public class CfgDataParserCfgDataEnumerator : IEnumerator<CfgDataParserCfgDataModule>
    {
        private readonly CfgDataParser m_Parser;
        private int m_Index = -1;

        public CfgDataParserCfgDataEnumerator(CfgDataParser parser)
        {
            m_Parser = parser;
        }

        public CfgDataParserCfgDataModule Current => m_Index >= 0 && m_Index < m_Parser.Count ? m_Parser[m_Index] : null;

        object IEnumerator.Current => Current;

        public bool MoveNext()
        {
            // The index stops at Count, so calls after the end keep returning false. With two
            // modules the index goes -1, 0, 1, 2 and then stays at 2.
            if (m_Index < m_Parser.Count)
            {
                m_Index++;
            }
            return m_Index < m_Parser.Count;
        }

        public void Reset()
        {
            m_Index = -1;
        }

        public void Dispose()
        {
        }
    }
}

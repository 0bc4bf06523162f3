/*
 * Abstract base that stores only the reference id, fixed at construction and read-only afterwards.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    abstract class CompilerIdent : ICompilerIdent
    {
        private int m_RefId;

        public CompilerIdent(int refId)
        {
            m_RefId = refId;
        }

        public int RefId
        {
            get { ; return m_RefId; }
        }
    }
}

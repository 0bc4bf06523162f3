/*
 * Holds a compile interface member comparer that is created on first access and then reused, plus
 * a text resolver that Dispose releases.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    class MemberComparerContainer : IMemberComparerContainer
    {
        #region Fields

        private ICompileInterfaceMemberComparer m_Comparer;
        private  IMultiLanguageBlockTextResolver m_MultiLanguageBlockTextResolver;

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            try
            {
                (m_MultiLanguageBlockTextResolver as IDisposable)?.Dispose();
            }
            finally
            {
                // Cleared in finally even if the resolver's Dispose throws; a later Comparer
                // access then creates a new comparer.
                m_Comparer = null;
                m_MultiLanguageBlockTextResolver = null;
            }
        }
        #endregion

        #region IMemberComparerContainer implementation
        public ICompileInterfaceMemberComparer Comparer => m_Comparer ?? (m_Comparer = new CompileInterfaceMemberComparer());
        #endregion
    }
}

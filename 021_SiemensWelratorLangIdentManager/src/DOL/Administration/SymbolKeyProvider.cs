/*
 * Holds one symbol key passed in at construction. It reports a valid key unconditionally, without
 * checking the stored key. The factory in this code creates it only with a non-null key.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class SymbolKeyProvider : ISymbolKeyProvider
    {
        private ISymbolicDictionaryKey m_SymbolKey;

        internal SymbolKeyProvider(ISymbolicDictionaryKey symbolKey)
        {
            m_SymbolKey = symbolKey;
        }

        public bool CanProviderValidSymbolKey
        {
            get
            {
                return true;
            }
        }

        public ISymbolicDictionaryKey GetSymbolKey()
        {
            return m_SymbolKey;
        }
    }
}

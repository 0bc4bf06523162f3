/*
 * Placeholder symbol-key provider that always reports it has no valid key and returns null from
 * GetSymbolKey.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class NullSymbolKeyProvider : ISymbolKeyProvider
    {
        public bool CanProviderValidSymbolKey
        {
            get
            {
                return false;
            }
        }

        public ISymbolicDictionaryKey GetSymbolKey()
        {
            return null;
        }
    }
}

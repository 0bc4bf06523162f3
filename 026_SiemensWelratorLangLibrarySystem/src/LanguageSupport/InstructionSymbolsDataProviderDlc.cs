/*
 * Answers whether a symbol is restricted because it names a system library instruction. The
 * instruction symbols are loaded from InstructionSymbolsDataProvider on first use, upper-cased
 * into a set, and kept until PreDetach clears them; the next query after that loads them again.
 */
using Siemens.Welrator.Lang.Library.SystemLibrary.DAC.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LanguageSupport
{
    /// <summary>
    /// Implementation of the <see cref="IRestrictedSymbolsDataProvider"/> interface that uses the <see cref="InstructionSymbolsDataProvider"/> in order to retrieve data form a read only library.
    /// </summary>
    [DlcAssociatedInterfaces(typeof(IRestrictedSymbolsDataProvider))]
    internal class InstructionSymbolsDataProviderDlc
        : DlcBase, IRestrictedSymbolsDataProvider
    {
        private HashSet<string> m_InstructionSymbols;

        public bool IsRestrictedSymbol(String symbol, IRestrictedSymbolsScope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            // Only scopes whose check mode includes SystemLibraryType are checked, and otherwise
            // no symbol is restricted. Null or empty symbols are never restricted.
            if (!scope.CheckMode.HasFlag(RestrictedSymbolsCheckMode.SystemLibraryType))
                return false;

            if (string.IsNullOrEmpty(symbol))
                return false;

            LoadAndCacheData();
            // Both the query and the stored symbols are upper-cased with the invariant culture, so
            // "x1" and "X1" match. Entries that differ only in case collapse into one set entry.
            symbol = symbol.ToUpperInvariant();
            return m_InstructionSymbols.Contains(symbol);
        }

        private void LoadAndCacheData()
        {
            if (m_InstructionSymbols != null)
                return;

            var dataProvider = new InstructionSymbolsDataProvider();
            var symbolList = dataProvider.GetInstructionSymbols();
            m_InstructionSymbols = new HashSet<string>(symbolList.Select(c => c.ToUpperInvariant()));
        }

        protected override void PreDetach()
        {
            m_InstructionSymbols = null;
            base.PreDetach();
        }
    }
}

using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Symbols.DOL.LanguageSupport
{
    /// <summary>
    /// The DLC that knows the restricted symbols of the languages (Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc): their
    /// keywords, in any scope and any case. A symbol is restricted when the languages' token splitter (004's ParserUtilities)
    /// reads it as one structuring keyword or reserved word, or the parser knows it as a keyword of a declaration.
    /// </summary>
    internal class KeywordProviderDlc : DlcBase, IRestrictedSymbolsDataProvider
    {
        public bool IsRestrictedSymbol(string symbol, IRestrictedSymbolsScope scope)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }
            return ParserUtilities.StringToTokenArray(Mnemonic.International, symbol, out string[] tokens, out TokenType[] tokenTypes)
                && tokens.Length == 1 && (tokenTypes[0] == TokenType.STR || tokenTypes[0] == TokenType.RESW)
                || ParserUtilities.IsKeywordInInterface(symbol);
        }
    }
}

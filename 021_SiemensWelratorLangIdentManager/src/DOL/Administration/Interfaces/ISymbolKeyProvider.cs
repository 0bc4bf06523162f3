/*
 * Supplies an item's symbolic dictionary key when asked.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface ISymbolKeyProvider {
        ISymbolicDictionaryKey GetSymbolKey();
    }
}

/*
 * Declares a check of resolved symbols inside a block's declaration; the compile result parameter
 * defaults to null and may be omitted.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    [SuppressMessage("Microsoft.Design", "CA1063:UseLessRestrictiveDisposable'", Justification = "Intentionally simple interface.")]
    internal interface IResolvedSymbolValidator
    {
        void CheckResolvedSymbolValidityInsideBlock(IDeclaration declaration, CompileResult result = null);
    }
}

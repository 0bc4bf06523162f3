/*
 * Factory for the two compile validators that check resolved symbols and the structure depth of a
 * declaration.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    [SuppressMessage("Microsoft.Design", "CA1063:UseLessRestrictiveDisposable'", Justification = "Intentionally simple interface.")]
    internal interface ICompileValidatorFactory
    {
        IResolvedSymbolValidator CreateResolvedSymbolValidator();
        IStructureDepthValidator CreateStructureDepthValidator();
    }
}

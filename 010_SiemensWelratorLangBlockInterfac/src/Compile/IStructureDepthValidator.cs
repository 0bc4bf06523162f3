/*
 * Declares a structure depth check on a declaration; passing a compile result is optional, as it
 * defaults to null.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    [SuppressMessage("Microsoft.Design", "CA1063:UseLessRestrictiveDisposable'", Justification = "Intentionally simple interface.")]
    internal interface IStructureDepthValidator
    {
        void CheckStructureDepth(IDeclaration declaration, CompileResult compileResult = null);
    }
}

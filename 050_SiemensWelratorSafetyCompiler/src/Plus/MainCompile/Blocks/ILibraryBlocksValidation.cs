/*
 * Declares one step on an F CPU that deletes and adapts blocks with an invalid display version and
 * returns a LibraryBlockChangeType.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface ILibraryBlocksValidation
    {
        LibraryBlockChangeType DeleteAndAdaptBlocksWithInvalidDisplayVersion(IFCpu fCpu);
    }
}

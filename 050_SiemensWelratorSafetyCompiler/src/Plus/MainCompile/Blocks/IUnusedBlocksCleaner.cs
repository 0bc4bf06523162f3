/*
 * Declares one cleanup step that removes unused blocks of an F program.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface IUnusedBlocksCleaner
    {
        void CleanUpUnusedBlocks(IFProgram fProgram);
    }
}

/*
 * Declares one operation that creates the interface of a given coded block, returning nothing.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal interface IInterfaceCreator
    {
        void CreateInterface(IFCodedBlock codedBlock);
    }
}

/*
 * Declares one public method that builds the BlocksToCreateData for an F program.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public interface IPlainBlockToCreateDataGenerator
    {
        BlocksToCreateData GetBlocksToCreateData(IFProgram program);
    }
}

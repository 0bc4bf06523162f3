/*
 * Declares the F make steps: pre-KHP checks, generating the F program, getting the blocks to
 * create coded blocks for, and a read-only block reference resolver.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake
{
    internal interface IFMake
    {
        void PreKhpChecks();
        void GenerateFProgram();
        BlocksToCreateData GetBlocksToCreateCodeds();
        IBlockReferenceResolver BlockReferenceResolver { get; }
    }
}

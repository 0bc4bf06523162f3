/*
 * Declares one method that creates an instruction block in a coded tree for an offline block,
 * under a parent collection and with a given instruction type.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal interface IInstructionBlockFactory
    {
        IInstructionBlock CreateInstructionBlock(ICodedTree codedTree, IOfflineBlockBase block, IInstructionCollection parent, InstructionType instructionType);
    }
}

/*
 * Holds the init section, the block and the current call as settable properties, and is the data
 * argument passed to the block and macro propagation inserters.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal interface IPropagationCreatorData
    {
        IInstructionSection InitSection { get; set; }

        IFBlock Block { get; set; }

        IGenericInstruction CurrentCall { get; set; }
    }
}

using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// Offers a way to process an <see cref="IInstructionBlock"/>.
    /// </summary>
    internal interface IBlockProcessor
    {
        /// <summary>
        /// Macro creation of the given <paramref name="instructionBlock"/>.
        /// </summary>
        /// <param name="machineData">The data that is useful for macro machine.</param>
        /// <param name="instructionBlock">The instructionBlock.</param>
        void Process(IMacroMachineData machineData, IInstructionBlock instructionBlock);
    }
}

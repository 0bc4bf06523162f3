using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// This class supports the the <see cref="BlockWriterProcessor"/> to be decoupled from the
    /// concrete safety product
    /// </summary>
    internal class BlockWriterProcessorLogicSupport : IBlockWriterProcessorLogicSupport
    {
        /// <summary>
        /// Implements <see cref="IBlockWriterProcessorLogicSupport"/>
        /// </summary>
        public Func<IMacroMachineData, String> MacroMachineDataTreatmentFunction
        {
            // Comments are stripped from the generated text before it is written into the block.
            get { return RemoveAllComments; }
        }

        private String RemoveAllComments(IMacroMachineData macroData)
        {
            return macroData.Brivobex.ToString().RemoveAllComments();
        }
    }
}

/*
 * Runs a block visitor over each distinct block of a coded tree that needs generation, then
 * flushes and finishes the output. The visitor writes the rows itself. This class only chooses the
 * blocks and closes the output, which it also owns for disposal.
 */
using System;
using System.Linq;

using Siemens.Welrator.Safety.FPlugin.CodeStatistics.Macros;
using Siemens.Welrator.Safety.FPlugin.CodeStatistics.Output;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Generators
{
    internal class MacroUsageCodeStatisticGenerator : ICodeStatisticGenerator
    {
        private readonly IStatisticOutput m_Output;
        private readonly ICodeStatisticBlockVisitor m_Visitor;

        /// <summary>
        /// Both arguments are required; a null throws ArgumentNullException before any field is
        /// set.
        /// </summary>
        internal MacroUsageCodeStatisticGenerator(ICodeStatisticBlockVisitor visitor, IStatisticOutput output)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            m_Visitor = visitor;
            m_Output = output;
        }

        
        public void CreateCodeStatistics(ICodedTree codedTree)
        {
            // Blocks with GenerationNeeded false are skipped. Distinct uses the block type's
            // default equality, so a block listed twice is visited once.
            foreach (IInstructionBlock instructionBlock in codedTree.Where(t => t.GenerationNeeded).Distinct())
            {
                m_Visitor.GenerateStatistics(instructionBlock);
            }

            // One flush and finish after all blocks, so the whole tree shares a single output.
            m_Output.Flush();
            m_Output.FinishWriting();
        }

        public void Dispose()
        {
            m_Output.Dispose();
        }
    }
}

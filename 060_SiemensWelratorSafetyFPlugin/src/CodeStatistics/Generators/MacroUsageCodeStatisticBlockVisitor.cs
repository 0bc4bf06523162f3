/*
 * Walks one instruction block as a visitor and writes one output line per macro instruction it
 * reaches. Each line holds the enclosing block's name, the macro's display name, then the values
 * of its parameters that are not enumeration, bool or output. The block and section handlers
 * recurse into their child instructions. A generic instruction is followed into its section, so
 * macros found there are reported under the block most recently entered. m_CurrentBlock is set
 * only in the block handler, so a block must be accepted before any macro is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.FPlugin.CodeStatistics.Output;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Generators
{
    internal class MacroUsageCodeStatisticBlockVisitor :
        IInstructionVisitor<IStatisticOutput, bool>, ICodeStatisticBlockVisitor
    {
        private readonly IStatisticOutput m_Output;
        /// <summary>
        /// Name source for every macro row. It is null until a block has been accepted, and
        /// dereferencing it then throws.
        /// </summary>
        private IInstructionBlock m_CurrentBlock;

        public MacroUsageCodeStatisticBlockVisitor(IStatisticOutput output)
        {
            m_Output = output;
        }

        public void GenerateStatistics(IInstructionBlock block)
        {
            // Starts the traversal at the given block and hands m_Output along as the visit
            // argument.
            block.Visit(this, m_Output);
        }

        public bool Accept(IStatisticOutput output, IInstructionSection section)
        {
            VisitAll(output, section);
            return true;
        }

        public bool Accept(IStatisticOutput output, IInstructionBlock block)
        {
            m_CurrentBlock = block;
            VisitAll(output, block);
            return true;
        }

        public bool Accept(IStatisticOutput output, IGenericInstruction generic)
        {
            if (generic == null)
            {
                throw new ArgumentNullException("generic");
            }

            // A generic instruction writes no row of its own. Only its section's contents are
            // visited, and m_CurrentBlock stays as it was.
            generic.Section.Visit(this, output);

            return true;
        }

        public bool Accept(IStatisticOutput output, IMacroInstruction macro)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            if (macro == null)
            {
                throw new ArgumentNullException("macro");
            }

            // Every row starts with the current block's name and the macro's display name.
            var macroCallLine = new List<string> { m_CurrentBlock.Block.BlockName, macro.Macro.DisplayName };

            // Values are appended in parameter order. A kept parameter without a value adds an
            // empty string, so its column is still present.
            var parameterLine = AddMacroParameter(macro.AllParameters);
            macroCallLine.AddRange(parameterLine);

            output.AddLine(macroCallLine.ToArray());

            return true;
        }

        private void VisitAll(IStatisticOutput output, IInstructionComposite composite)
        {
            foreach (IInstruction instruction in composite.Instructions)
            {
                instruction.Visit(this, output);
            }
        }

        /// <summary>
        /// A macro with parameters in1 holding Data.x, en of type Bool and in2 with no value
        /// contributes Data.x followed by an empty string.
        /// </summary>
        private IEnumerable<string> AddMacroParameter(
            IEnumerable<IInstructionParameter> allParameters)
        {
            return
                allParameters.Where(FilterInstructionParameter)
                             .Select(x => ExtractValue(x))
                             .ToArray();
        }

        /// <summary>
        /// Excludes enumeration, bool and output parameters and keeps every other type.
        /// </summary>
        private bool FilterInstructionParameter(IInstructionParameter parameter)
        {
            return !(parameter.Type == InstructionParameterType.Enumeration
                     || parameter.Type == InstructionParameterType.Bool
                     || parameter.Type == InstructionParameterType.Output);
        }

        private string ExtractValue(IInstructionParameter parameter)
        {
            if (!parameter.HasValue)
            {
                return string.Empty;
            }

            return ValueToDebugString(parameter.Value);
        }

        /// <summary>
        /// Joins the qualifier parts with dots, each identifier followed by its array access text.
        /// Data with no array access, followed by Arr with [3], gives Data.Arr[3].
        /// </summary>
        private string ValueToDebugString(IValue value)
        {
            return string.Join(".",
                               value.Qualifier.Select(x => x.Identifier + x.ArrayAccess).ToArray());
        }
    }
}

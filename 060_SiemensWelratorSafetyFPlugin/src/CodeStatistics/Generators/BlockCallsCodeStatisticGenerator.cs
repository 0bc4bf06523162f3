/*
 * Counts how often each block in a coded tree calls each other block, then writes one row per
 * caller and callee pair holding the caller name, the callee name and the count. A block that
 * exposes Calls is counted from those generic instructions. Any other block is scanned two levels
 * deep for CALL or CALLGET macro instructions. Counts build up in a nested dictionary that is
 * recreated at the start of every CreateCodeStatistics call, so they never carry over between
 * runs. The output is flushed and finished after all rows are written.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.FPlugin.CodeStatistics.Output;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Generators
{
    internal class BlockCallsCodeStatisticGenerator : ICodeStatisticGenerator
    {
        private readonly IStatisticOutput m_Output;
        /// <summary>
        /// Outer key is the calling block and the inner map goes from called block to call count.
        /// It is null until CreateCodeStatistics first runs.
        /// </summary>
        private IDictionary<IInstructionBlock, IDictionary<IOfflineBlockBase, int>> m_CallDictionary;

        public BlockCallsCodeStatisticGenerator(IStatisticOutput output)
        {
            m_Output = output;
        }

        public void CreateCodeStatistics(ICodedTree codedTree)
        {
            m_CallDictionary =
                new Dictionary<IInstructionBlock, IDictionary<IOfflineBlockBase, int>>();

            foreach (var block in codedTree)
            {
                // A block with a non-empty Calls list is counted only from that list; the continue
                // below skips the macro scan for it.
                if (block.Calls.Any())
                {
                    foreach (var instruction in block.Calls)
                    {
                        // The cast assumes every Calls entry is an IGenericInstruction; any other
                        // entry throws InvalidCastException.
                        var genericInstruction = (IGenericInstruction) instruction;
                        AddCall(genericInstruction, GetCallerDict(block));
                    }

                    continue;
                }

                // Only macro instructions whose gate type is CALL or CALLGET count as calls here.
                foreach (var instruction in FlatInstructions(block).Where(x => x is IMacroInstruction
                                                                               &&
                                                                               (((IMacroInstruction)x).GateType == GateType.CALL ||
                                                                                ((IMacroInstruction)x).GateType == GateType.CALLGET)))
                {
                    AddCall((IMacroInstruction) instruction,
                            GetCallerDict(block));
                }
            }

            // Rows come out grouped by caller, in the dictionary's enumeration order.
            foreach (var caller in m_CallDictionary.Keys)
            {
                foreach (var callEntry in WriteCalls(caller, m_CallDictionary[caller]))
                {
                    m_Output.AddLine(callEntry);
                }
            }

            // Flush comes before FinishWriting so buffered rows are written before the output is
            // closed for writing.
            m_Output.Flush();
            m_Output.FinishWriting();
        }

        /// <summary>
        /// Yields each top-level instruction followed by its direct children, and nothing deeper.
        /// For top-level A with children a1 and a2, then B with none, the order is A, a1, a2, B.
        /// Every top-level instruction must be an IInstructionComposite or the cast throws.
        /// </summary>
        private IEnumerable<IInstruction> FlatInstructions(IInstructionComposite instructionBlock)
        {
            foreach (var instruction in instructionBlock.Instructions)
            {
                yield return instruction;
                foreach (var subInstruction in ((IInstructionComposite)instruction).Instructions)
                {
                    yield return subInstruction;
                }
            }
        }

        /// <summary>
        /// Get-or-create, so a caller gets an entry only when it has at least one call instruction
        /// to count.
        /// </summary>
        private IDictionary<IOfflineBlockBase, int> GetCallerDict(IInstructionBlock caller)
        {
            if (!m_CallDictionary.ContainsKey(caller))
            {
                m_CallDictionary.Add(caller, new Dictionary<IOfflineBlockBase, int>());
            }

            return m_CallDictionary[caller];
        }

        private void AddCall(IGenericInstruction callInstruction, IDictionary<IOfflineBlockBase, int> callDictionary)
        {
            var calledBlock = callInstruction.CalledBlock.Block;
            AddCall(calledBlock, callDictionary);
        }

        private void AddCall(IMacroInstruction callInstruction, IDictionary<IOfflineBlockBase, int> callDictionary)
        {
            // First throws InvalidOperationException when no parameter is an ICallParameter.
            var callParameter = callInstruction.AllParameters.First(x => x is ICallParameter) as ICallParameter;

            // A call whose parameter resolves to no block is ignored and not counted.
            if (callParameter == null || callParameter.Value.BlockEvtalinble == null)
            {
                return;
            }

            var calledBlock = callParameter.Value.BlockEvtalinble.CodeBlock.Block;
            AddCall(calledBlock, callDictionary);
        }

        /// <summary>
        /// The first call to a block stores 1 and each later one increments it. Three calls to the
        /// same block leave the count at 3.
        /// </summary>
        private void AddCall(IOfflineBlockBase calledBlock, IDictionary<IOfflineBlockBase, int> callDictionary)
        {
            if (!callDictionary.ContainsKey(calledBlock))
            {
                callDictionary.Add(calledBlock, 1);
            }
            else
            {
                callDictionary[calledBlock]++;
            }
        }

        /// <summary>
        /// Builds the rows lazily from the inner map. A caller named Main that calls FB1 twice
        /// yields the row Main, FB1, 2.
        /// </summary>
        private IEnumerable<string[]> WriteCalls(IInstructionBlock caller,
                                                 IDictionary<IOfflineBlockBase, int> callsDictionary)
        {
            var callerName = caller.Block.Name;

            return callsDictionary.Select(x =>
            {
                return new[] { callerName, x.Key.Name, x.Value.ToString() };
            });
        }

        /// <summary>
        /// The generator owns the output and disposes it.
        /// </summary>
        public void Dispose()
        {
            m_Output.Dispose();
        }
    }
}

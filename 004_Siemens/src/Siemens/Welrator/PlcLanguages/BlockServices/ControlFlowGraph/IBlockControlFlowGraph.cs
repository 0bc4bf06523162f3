/*
 * Exposes a block's compile unit sections as a graph: one entry section and one exit section, the
 * sequence of all sections, and for any given section its predecessor sections, its successor
 * sections and its compile unit id.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph
{
    /// <summary>
    /// The block control flow graph of the PLC languages (implemented by AnalyzedBlockControlFlowGraph, BlockSequenceManager).
    /// </summary>
    internal interface IBlockControlFlowGraph
    {
        ICompileUnitSection EntrySection { get; }

        ICompileUnitSection ExitSection { get; }

        int GetCompileUnitId(ICompileUnitSection compileUnitSection);

        IEnumerable<ICompileUnitSection> GetPredecessorSections(ICompileUnitSection compileUnitSection);

        IEnumerable<ICompileUnitSection> GetSuccessorSections(ICompileUnitSection compileUnitSection);

        IEnumerable<ICompileUnitSection> Sections { get; }
    }
}

/*
 * Keeps two lookup tables for the initial-values acquisition: one maps a compile unit to its FLD
 * tree, the other maps a block to its Plus fragment. Callers register entries with the Add methods
 * and read them back with the Get methods. Adding again under the same key replaces the earlier
 * entry. A lookup for a key that was never added returns null and does not throw.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph
{
    internal class FLDInitialValuesAcquisitionCompileServiceImpl : IFLDInitialValuesAcquisitionCompileService
    {
        /// <summary>
        /// Keyed by the compile unit object itself, so equality follows the Equals of the
        /// implementing type.
        /// </summary>
        private readonly IDictionary<ICompileUnit, IFLDTree> m_CompileTrees = new Dictionary<ICompileUnit, IFLDTree>();
        private readonly IDictionary<IBlock, IFLDPlusFragment> m_PlusFragment = new Dictionary<IBlock, IFLDPlusFragment>();

        public void AddCompileTree(ICompileUnit compileUnit, IFLDTree tree)
        {
            if (compileUnit == null)
                throw new ArgumentNullException(nameof(compileUnit));
            if (tree == null)
                throw new ArgumentNullException(nameof(tree));
            // Indexer assignment overwrites any existing entry, so registering the same compile
            // unit twice keeps only the second tree.
            m_CompileTrees[compileUnit] = tree;
        }

        public void AddPlusFragment(IBlock block, IFLDPlusFragment frag)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));
            if (frag == null)
                throw new ArgumentNullException(nameof(frag));
            m_PlusFragment[block] = frag;
        }

        public IFLDTree GetTree(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
                throw new ArgumentNullException(nameof (compileUnit));
            // TryGetValue leaves result at null when the key is missing, which becomes the return
            // value; the bool it returns is ignored.
            m_CompileTrees.TryGetValue(compileUnit, out var result);
            return result;
        }

        public IFLDPlusFragment GetPlusFragment(IBlock block)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));
            // Same pattern as GetTree: an unknown block yields null.
            m_PlusFragment.TryGetValue(block, out var result);
            return result;
        }
    }
}

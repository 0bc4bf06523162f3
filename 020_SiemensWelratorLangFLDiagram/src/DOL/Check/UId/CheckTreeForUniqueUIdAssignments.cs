namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.UId
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Checks the UIds in the given tree
    /// </summary>
    internal class CheckTreeForUniqueUIdAssignments
    {
        /// <summary>
        /// An instance of <see cref="IFLDTree"/>
        /// </summary>
        private IFLDTree m_Tree;

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="tree">An instance of <see cref="IFLDTree"/></param>
        /// <exception cref="ArgumentNullException">If the parameter is invalid</exception>
        private CheckTreeForUniqueUIdAssignments(IFLDTree tree)
        {
            if (null == tree)
            {
                throw new ArgumentNullException("tree");
            }

            m_Tree = tree;
        }

        /// <summary>
        /// The entry method called basically from external. This method recursively checks the entire tree for any dupplicated UIds.
        /// </summary>
        /// <returns>true if all the UIds in the tree are unique.False otherwise</returns>
        private bool CheckAllUIdsInTheTreeAreOnlyUsedOnce()
        {
            // Refs and part keys are collected first, then sorted and scanned, so duplicates are
            // found without a dictionary.
            var usedUIdsFromTree = GetUsedUIdsFromTree();
            var dupplicatedUIds = FindDupplicatedInList(usedUIdsFromTree);
            var result = dupplicatedUIds.Count == 0;
            if (!result)
            {
                LogInfoMessageInDebugMode(dupplicatedUIds);
            }

            return result;
        }

        /// <summary>
        /// Logs the given info as an info level message
        /// </summary>
        /// <param name="dupplicatedUIds">The dupplicated UIds to be logged</param>
        private void LogInfoMessageInDebugMode(IList<int> dupplicatedUIds)
        {
            // The whole chain of owners must exist before the message can name a block and compile
            // unit. Otherwise nothing is reported.
            var tmp = m_Tree?.Net?.Dependency.CompileUnit?.Parent;
            if (tmp != null)
            {
                StringBuilder ub = new StringBuilder();
                for (int i = 0; i < dupplicatedUIds.Count; i++)
                {
                    if (i != 0)
                    {
                        ub.Append(", ");
                    }

                    ub.Append(dupplicatedUIds[i]);
                }

                IIECPLObject parentBlock = m_Tree.Net.Dependency.CompileUnit.Parent;
                // A block with no parent is shown with an empty block statement instead of
                // throwing.
                string blockStateMent = parentBlock == null ? string.Empty : parentBlock.Blocktype + parentBlock.Number.ToString();
                string cuInfo = string.Format("Block: {0}, CU RefId: {1}", blockStateMent, m_Tree.Net.Dependency.CompileUnit.RefID);
                // The formatted message is built here but its result is not kept.
                string.Format("{1}: Found dupplicated UIds in the tree. List of dupplicates: {0}", ub, cuInfo);
            }
        }

        /// <summary>
        /// Iterates all the nodes of the given <see cref="IFLDTree"/> and gets all the <see cref="IFLDNetElement.UId"/> used in the network
        /// </summary>
        /// <returns> a list of all <see cref="Int32"/> used in the network in ascending order of their usage</returns>
        private List<int> GetUsedUIdsFromTree()
        {
            var usedUIdsFromTree = new List<int>();
            var nextProcess = new List<IFLDNode>();
            // Breadth-first walk: nodes are taken from the front of the queue and their sons are
            // appended to the back.
            nextProcess.Add(m_Tree.Root);
            while (nextProcess.Count > 0)
            {
                var next = nextProcess[0];
                nextProcess.RemoveAt(0);
                // A null node stops the whole walk, not just this branch, so nodes still waiting
                // in the queue are not collected.
                if (next == null)
                {
                    break;
                }
                int? partKey = null;
                int? refUId = null;
                // Zero means "unset" for both the part key and the reference UId, so it is never
                // collected as a used id.
                if (next.PartKey != 0)
                {
                    partKey = next.PartKey;
                }

                if (next.TreeReference != null && next.TreeReference.FLDRef != null && next.TreeReference.FLDRef.UId != 0)
                {
                    refUId = next.TreeReference.FLDRef.UId;
                }

                if (refUId.HasValue)
                {
                    usedUIdsFromTree.Add(refUId.Value);
                }

                if (partKey.HasValue)
                {
                    // A node whose reference UId equals its own part key counts once. Example: ref
                    // 7 with part key 7 adds only 7, while ref 7 with part key 9 adds both.
                    if (!refUId.HasValue || refUId.Value != partKey.Value)
                    {
                        usedUIdsFromTree.Add(partKey.Value);
                    }
                }

                var sons = next.GetSonNodes();
                foreach (var item in sons)
                {
                    nextProcess.Add(item);
                }
            }

            return usedUIdsFromTree;
        }

        /// <summary>
        /// Iterates all the UIds from the given list.Logs the first occurrence of dup UIds and finds out if this dupplication
        /// repeats more than once
        /// </summary>
        /// <param name="uIdsFromTree">The UIds used in the tree</param>
        /// <returns>a list of dupplicated <see cref="Int32"/></returns>
        private IList<int> FindDupplicatedInList(List<int> uIdsFromTree)
        {
            var dup = new List<int>();
            // This sorts the caller's list in place, so equal ids end up next to each other.
            // Example: [5,3,5,5] becomes [3,5,5,5] and gives [5].
            uIdsFromTree.Sort();
            for (int i = 0; i < uIdsFromTree.Count - 1; i++)
            {
                if (uIdsFromTree[i] == uIdsFromTree[i + 1])
                {
                    var dupUId = uIdsFromTree[i];
                    // A value seen three or more times is still reported once.
                    if (!dup.Contains(dupUId))
                    {
                        dup.Add(dupUId);
                    }
                }
            }

            return dup;
        }

        /// <summary>
        /// Entry point
        /// </summary>
        /// <param name="tree">The tree with possible dupplicated UIds</param>
        /// <returns>true if the <see cref="CheckAllUIdsInTheTreeAreOnlyUsedOnce()"/> executes fine.false otherwise</returns>
        public static bool CheckAllUIdsInTheTreeAreOnlyUsedOnce(IFLDTree tree)
        {
            // Each call uses a fresh checker bound to one tree. A null tree throws
            // ArgumentNullException.
            var checker = new CheckTreeForUniqueUIdAssignments(tree);
            return checker.CheckAllUIdsInTheTreeAreOnlyUsedOnce();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    /// <summary>
    /// Holds relationship (predecessor / successor) 
    /// of block sequences 
    /// </summary>
    internal class BlockSequence : ICompileUnitSection
    {
        /// <summary>
        /// Both start and end uid hold this value while the sequence has no statements;
        /// HasStatements relies on that pair.
        /// </summary>
        public const int NoStatementUid = -1;
        /// <summary>
        /// Int32.MaxValue matches BlockSequenceManager.ExitSequenceId, which the entry and exit
        /// sequences use as their compile unit id.
        /// </summary>
        public const Int32 NoCorrespondingCompileUnitId = Int32.MaxValue;

        readonly CompileUnitSectionType m_SectionType;

        private Int32 m_CompileUnitId;

        private SectionLanguage m_SectionLanguage;

        internal int SequenceId { get; set; }
        internal int UidStart { get; set; }
        internal int UidEnd { get; set; }

        bool m_IsReachable;
        internal bool IsReachable
        {
            get { return m_IsReachable; }
            private set { m_IsReachable = value; }
        }

        private List<BlockSequence> m_Predecessors = new List<BlockSequence>();
        private List<BlockSequence> m_Successors = new List<BlockSequence>();


        public BlockSequence(int seqId, Int32 compileUnitId, SectionLanguage sectionLanguage)
        {
            SequenceId = seqId;
            m_CompileUnitId = compileUnitId;
            m_SectionLanguage = sectionLanguage;

            UidEnd = NoStatementUid;
            UidStart = NoStatementUid;
        }

        public BlockSequence(int seqId, Int32 compileUnitId, SectionLanguage sectionLanguage,   CompileUnitSectionType sectionType)
            : this(seqId, compileUnitId, sectionLanguage)
        {
            m_SectionType = sectionType;
        }

        /// <summary>
        /// Links both directions at once, so successor and predecessor lists stay mirrored; a
        /// repeated call adds the edge twice.
        /// </summary>
        internal void AddSuccessor(BlockSequence sequence)
        {
            m_Successors.Add(sequence);
            sequence.AddPredecessor(this);
        }

        private void AddPredecessor(BlockSequence sequence)
        {
            m_Predecessors.Add(sequence);
        }

        /// <summary>
        /// Removes one occurrence of the edge from both sides, undoing a single AddSuccessor.
        /// </summary>
        internal void RemovePredecessor(BlockSequence sequence)
        {
            m_Predecessors.Remove(sequence);
            sequence.RemoveSuccessor(this);
        }

        private void RemoveSuccessor(BlockSequence sequence)
        {
            m_Successors.Remove(sequence);
        }

        /// <summary>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable<ICompileUnitSection>"/> representing all predecessor sections.
        /// </summary>
        internal IEnumerable<ICompileUnitSection> GetPredecessors()
        {
            return m_Predecessors.Cast<ICompileUnitSection>();
        }

        /// <summary>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable<ICompileUnitSection>"/> representing all successor sections.
        /// </summary>
        internal IEnumerable<ICompileUnitSection> GetSuccessors()
        {
            return m_Successors.Cast<ICompileUnitSection>();
        }


        /// <summary>
        /// Returns the CompileUnit ID corresponding to the section of the graph node.
        /// </summary>
        internal Int32 GetCompileUnitId()
        {
            return m_CompileUnitId;
        }

        /// <summary>
        /// Removes edges to deleted sequences from both lists; each remaining sequence is called in
        /// turn, which keeps both sides consistent.
        /// </summary>
        internal void RemoveFromSuccPredList(HashSet<BlockSequence> sequencesToRemove)
        {
            m_Predecessors.RemoveAll(sequence => sequencesToRemove.Contains(sequence));
            m_Successors.RemoveAll(sequence => sequencesToRemove.Contains(sequence));
        }

        /// <summary>
        /// Iterative depth-first walk with an explicit stack, so long chains of sequences cannot
        /// overflow the call stack.
        /// </summary>
        internal void MarkSuccessor()
        {
            if (IsReachable) return;
            // block was not yet identified as reachable - let's traverse the graph!

            Stack<BlockSequence> seqStack = new Stack<BlockSequence>();

            seqStack.Push(this);

            do
            {
                BlockSequence sequence = seqStack.Pop();

                // A sequence can be pushed more than once through different predecessors; this
                // check makes later pops no-ops.
                if (!sequence.IsReachable)
                {
                    sequence.IsReachable = true;
                    // process all successors - but only check unchecked ones - could be 
                    // checked from different ways
                    foreach (BlockSequence successor in sequence.m_Successors)
                    {
                        if (!successor.IsReachable)
                        {
                            seqStack.Push(successor);
                        }
                    }
                }
            } while (seqStack.Count > 0);
        }

        #region ICompileUnitSection Members

        /// <summary>
        /// Gets the id of the section.
        /// </summary>
        public int SectionId
        {
            get { return SequenceId; }
        }

        /// <summary>
        /// Gets the first uid of statements contained in this BlockSequence.
        /// </summary>
        public int StartUid
        {
            get { return UidStart; }
        }

        /// <summary>
        /// Gets the last uid of statements contained in this BlockSequence.
        /// </summary>
        public int EndUid
        {
            get { return UidEnd; }
        }

        /// <summary>
        /// Gets if the section is an entry section.
        /// </summary>
        /// <returns>True if is the entry section.</returns>
        public Boolean IsEntrySection { get { return m_SectionType == CompileUnitSectionType.EntrySection; } }

        /// <summary>
        /// Gets if the section is an exit section.
        /// </summary>
        /// <returns>True if is the exit section.</returns>
        public Boolean IsExitSection { get { return m_SectionType == CompileUnitSectionType.ExitSection; } }

        /// <summary>
        /// Gets if the section has statements.
        /// </summary>
        public Boolean HasStatements
        {
            // A sequence counts as empty only when both uids are still NoStatementUid.
            get { return !(StartUid == BlockSequence.NoStatementUid && EndUid == BlockSequence.NoStatementUid); }
        }

        /// <summary>
        /// Gets the language of the section.
        /// </summary>
        public SectionLanguage Language
        {
            get { return m_SectionLanguage; }
        }
        #endregion
    }
}

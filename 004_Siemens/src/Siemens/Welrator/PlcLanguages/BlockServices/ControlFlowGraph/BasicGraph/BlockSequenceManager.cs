using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal class BlockSequenceManager : IBlockControlFlowGraph
    {
        /// <summary>
        /// The two highest ints are kept for entry and exit, so ordinary sequence ids must stay
        /// below int.MaxValue - 1.
        /// </summary>
        public const int EntrySequenceId = int.MaxValue - 1;
        public const int ExitSequenceId = int.MaxValue;

        //Last inserted Sequence
        private BlockSequence m_LastSequence = null;

        // Store all Sequences in List
        private List<BlockSequence> m_BlockSequences = new List<BlockSequence>();

        private readonly BlockSequence m_EntrySequence;

        private readonly BlockSequence m_ExitSequence;

        // True when new sequence should be connected to last inserted sequence, otherwise false
        bool connectLastSequence = true;

        // Store all Labels with their corresponding Sequences
        private Dictionary<String, BlockSequence> m_Labels = new Dictionary<String, BlockSequence>();

        // Store all Jumps with their corresponding Sequences
        private Dictionary<String, List<BlockSequence>> m_Jumps =
            new Dictionary<String, List<BlockSequence>>();

        //Store BlockExits
        private readonly List<BlockSequence> m_BlockExits = new List<BlockSequence>();

        /// <summary>
        /// Turning connectLastSequence off while the exit is added keeps it without a predecessor;
        /// the entry then becomes the last sequence so the first added sequence follows it.
        /// </summary>
        internal BlockSequenceManager()
        {
            // we have to create exit first, because of predecessor connection
            // the exit is the only sequence what have no predecessor
            if (m_ExitSequence == null)
            {
                m_ExitSequence = new BlockSequence(ExitSequenceId, ExitSequenceId, SectionLanguage.Undef, CompileUnitSectionType.ExitSection);
            }
            m_BlockSequences.Add(m_ExitSequence);
            this.connectLastSequence = false;

            // add entry after exit!
            BlockSequence entrySeq = new BlockSequence(EntrySequenceId, ExitSequenceId, SectionLanguage.Undef, CompileUnitSectionType.EntrySection);
            m_EntrySequence = entrySeq;
            m_BlockSequences.Add(entrySeq);
            
            this.connectLastSequence = true;
            m_LastSequence = entrySeq;            
        }

        internal void AddSequence(BlockSequence sequence)
        {
            m_BlockSequences.Add(sequence);
            // Off after an unconditional jump or block exit, so the next sequence gets no
            // fall-through edge; it is reached only through a label jump, or not at all.
            if (this.connectLastSequence && this.m_LastSequence != null)
            {
                m_LastSequence.AddSuccessor(sequence);
            }
            this.connectLastSequence = true;
            this.m_LastSequence = sequence;
        }

        /// <summary>
        /// Adds Sequence with a label 
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="labelName"></param>
        internal void AddLabelSequence(BlockSequence sequence, String labelName)
        {
            AddSequence(sequence);
            // Dictionary.Add throws on a duplicate label name.
            m_Labels.Add(labelName, sequence);
        }

        /// <summary>
        /// Adds a Sequence with BlockExit
        /// </summary>
        /// <param name="sequence"></param>
        internal void AddBESequence(BlockSequence sequence, bool isUnConditional)
        {
            AddSequence(sequence);
            m_BlockExits.Add(sequence);

            if (isUnConditional)
            {
                connectLastSequence = false;
            }
        }

        /// <summary>
        /// Adds a Sequence with a Jump
        /// </summary>
        /// <param name="sequence">current</param>
        /// <param name="labelToJump">label</param>
        internal void AddJumpSequence(BlockSequence sequence, String labelToJump, bool isUnConditional)
        {

            BlockSequence tempSeq;
            // When the jump shares start uid and compile unit with the last sequence, the jump is
            // attached to that sequence instead of adding a second one for the same statements.
            if (ValuesAreEqualsToLastSequence(sequence))
            {
                // corresponds to last sequence, take this instead of
                // new sequence instance
                tempSeq = m_LastSequence;
            }
            else
            {
                // if not, add sequence as usual
                AddSequence(sequence);
                tempSeq = sequence;
            }

            List<BlockSequence> jumpSequences;

            //Add BlockSequence to Jump-Dictionary
            if (m_Jumps.ContainsKey(labelToJump))
            {
                m_Jumps.TryGetValue(labelToJump, out jumpSequences);
                jumpSequences.Add(tempSeq);
            }
            else
            {
                jumpSequences = new List<BlockSequence>();
                jumpSequences.Add(tempSeq);
                m_Jumps.Add(labelToJump, jumpSequences);
            }

            // An unconditional jump ends fall-through; the next sequence is not linked to this
            // one.
            if (isUnConditional)
            {
                connectLastSequence = false;
            }
        }

        internal void AddLabelBESequence(BlockSequence sequence, String labelName, bool isUnConditional)
        {
            AddLabelSequence(sequence, labelName);
            m_BlockExits.Add(sequence);
            if (isUnConditional)
            {
                connectLastSequence = false;
            }
        }

        internal void AddLabelJumpSequence(BlockSequence sequence, String labelName, String labelToJump, bool isUnConditional)
        {
            AddLabelSequence(sequence, labelName);

            List<BlockSequence> jumpSequences;

            if (m_Jumps.ContainsKey(labelToJump))
            {
                m_Jumps.TryGetValue(labelToJump, out jumpSequences);
                jumpSequences.Add(sequence);
            }
            else
            {
                jumpSequences = new List<BlockSequence>();
                jumpSequences.Add(sequence);
                m_Jumps.Add(labelToJump, jumpSequences);
            }

            if (isUnConditional)
            {
                connectLastSequence = false;
            }
        }

        /// <summary>
        /// Order matters: jumps, block exits, then the last sequence to the exit. Calling it again
        /// adds duplicate edges.
        /// </summary>
        internal void LinkAllSequences()
        {
            // Link Jumps to Labels
            LinkJumpsToLabels(true);            

            // Link BlockExit to ExitSequence
            LinkBlockExitToExitSequence();

            // Link last Sequence to ExitSequence
            LinkLastBlockToExitSequence();
        }

        internal void LinkJumpsToLabels(bool showAssertion = true)
        {
            String tempLabel;
            List<BlockSequence> tempSequences;
            BlockSequence tempSeq;
            foreach (KeyValuePair<String, List<BlockSequence>> kvpJump in m_Jumps)
            {
                tempLabel = kvpJump.Key;
                // Jumps to a label that was never added are left without a target edge.
                if (m_Labels.TryGetValue(tempLabel, out tempSeq) == true)
                {
                    tempSequences = kvpJump.Value;
                    foreach (BlockSequence tempSovariable in tempSequences)
                    {
                        tempSovariable.AddSuccessor(tempSeq);
                    }
                }
            }
        }

        internal void LinkBlockExitToExitSequence()
        {
            //Add Exit reference to BE
            foreach (BlockSequence tempBlockExit in m_BlockExits)
            {
                tempBlockExit.AddSuccessor(m_ExitSequence);
            }
        }

        internal void LinkLastBlockToExitSequence()
        {
            // The list always holds at least the exit and entry, so this is true; if only those
            // two exist the entry is linked straight to the exit.
            if (m_BlockSequences.Count > 0)
            {
                m_BlockSequences[m_BlockSequences.Count - 1].AddSuccessor(m_ExitSequence);
            }
        }

        /// <summary>
        /// Only keeps edges reached by jumping, except where the sequence before the label itself
        /// jumps to that label.
        /// </summary>
        internal void RemoveSerialWayToLabels()
        {
            int index;
            String labelname;
            bool isDisconnect;
            BlockSequence sequence, previousSequence;
            foreach (KeyValuePair<String, BlockSequence> kvpSequence in m_Labels)
            {
                isDisconnect = true;
                labelname = kvpSequence.Key;
                sequence = kvpSequence.Value;
                // Labels with id 0 or below are skipped; for others index is at least 2 because
                // exit and entry come first, so index - 1 is valid.
                if (sequence.SequenceId > 0)
                {
                    index = this.m_BlockSequences.IndexOf(sequence);
                    // This uses list order, so it must run before unreachable sequences are
                    // removed from the list.
                    previousSequence = this.m_BlockSequences[index - 1];
                    List<BlockSequence> jumps;
                    if (this.m_Jumps.TryGetValue(labelname, out jumps) && jumps.Contains(previousSequence))
                    {
                        isDisconnect = false;
                    }
                    if (isDisconnect)
                    {
                        // remove possible connection to sequence from previous sequence
                        sequence.RemovePredecessor(previousSequence);
                    }
                }
            }
        }
        #region helper

        internal bool ValuesAreEqualsToLastSequence(BlockSequence sequence)
        {
            bool retVal = false;

            if (m_LastSequence != null
                && m_LastSequence.StartUid == sequence.StartUid
                && m_LastSequence.GetCompileUnitId() == sequence.GetCompileUnitId())
            {
                retVal = true;
            }

            return retVal;
        }
        #endregion

    #region TDC Methods

        /// <summary>
        /// This method will delete all blocks which are not important for visualizing the code.
        /// This is identified by checking for reachable blocks from the start block. All blocks
        /// which can not be reached will be deleted from the list and therefore not be available
        /// in the code visualization.
        /// 
        /// This can for example happen when an unconditional jump/return is located in the middle 
        /// of a function, then all following blocks until the next label block can not be 'visited' 
        /// when traversing the flow graph. Note: Label blocks are normally reached from 
        /// jump blocks, the code for execution is the same for both variants.
        /// </summary>
        public void MarkReachableAndDeleteNonReachableBlocks()
        {
            // The comparer matches by SectionId, so sequences with equal ids count as one here.
            HashSet<BlockSequence> sequencesToDelete =
                new HashSet<BlockSequence>(new BlockSequenceComparer());
            m_EntrySequence.MarkSuccessor();

            // all not reachable are marked to be deleted, exit sequence is exception
            foreach (BlockSequence sequence in m_BlockSequences)
            {
                // The exit is kept even when unreachable, so ExitSection always stays in Sections.
                if (!sequence.IsReachable && !sequence.IsExitSection)
                {
                    sequencesToDelete.Add(sequence);
                }
            }

            // remove all that are marked sequences
            m_BlockSequences.RemoveAll( (sequence ) => sequencesToDelete.Contains(sequence));

            // remove references to blocks that will be removed also from predecessor and successor lists
            foreach (BlockSequence sequence in m_BlockSequences)
            {
                sequence.RemoveFromSuccPredList(sequencesToDelete);
            }
        }
    #endregion

        #region IControlFlowGraph methods

        public ICompileUnitSection EntrySection 
        {
            get
            {
                // m_EntrySequence is set in the constructor, so the exit fallback is not taken.
                Object entrySection = this.m_EntrySequence ?? (Object)this.m_ExitSequence;
                return entrySection as ICompileUnitSection;
             }
        }

        public ICompileUnitSection ExitSection
        {
            get
            {
                return this.m_ExitSequence as ICompileUnitSection;
            }
        }

        public IEnumerable<ICompileUnitSection> Sections
        {
            get
            {
                return this.m_BlockSequences.Cast<ICompileUnitSection>();
            }
        }

        /// <summary>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable<ICompileUnitSection>"/> representing all predecessor sections.
        /// </summary>
        /// <param name="compileUnitSection">Section from which predecessor sections will be returned.</param>
        public IEnumerable<ICompileUnitSection> GetPredecessorSections(ICompileUnitSection compileUnitSection)
        {
            BlockSequence bs = compileUnitSection as BlockSequence;
            if (bs != null)
            {
                return bs.GetPredecessors();
            }
            // Only BlockSequence sections from this graph are supported; any other type throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable<ICompileUnitSection>"/> representing all successor sections.
        /// </summary>
        /// <param name="compileUnitSection">Section from which successor sections will be returned.</param>
        public IEnumerable<ICompileUnitSection> GetSuccessorSections(ICompileUnitSection compileUnitSection)
        {
            BlockSequence bs = compileUnitSection as BlockSequence;
            if (bs != null)
            {
                return bs.GetSuccessors();
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the CompileUnit ID corresponding to the section.
        /// </summary>
        /// <param name="compileUnitSection">Section is related to a CompileUnit.</param>
        public int GetCompileUnitId(ICompileUnitSection compileUnitSection)
        {
            BlockSequence bs = compileUnitSection as BlockSequence;
            if (bs != null)
            {
                return bs.GetCompileUnitId();
            }
            throw new NotImplementedException();
        }
    #endregion
    }
}

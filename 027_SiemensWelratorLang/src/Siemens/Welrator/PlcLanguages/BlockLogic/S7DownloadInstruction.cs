using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// One instruction of a classic download: load the block S7ObjectToLoad (or, for a delete instruction, delete the online
    /// block of BlockType and BlockNumber) the way LoadBehavior says. A changed instruction enters the list of modified
    /// instructions it was given, which its description hands to the next modified event.
    /// </summary>
    public class S7DownloadInstruction
    {
        private readonly List<S7DownloadInstruction> m_ModifiedInstructions;
        private S7DownloadInstructionLoadBehaviorType m_LoadBehavior;
        private bool m_LinkIn;

        /// <summary>
        /// A load instruction: type and number are those of the block's source data (none for an object without it).
        /// </summary>
        public S7DownloadInstruction(ICoreObject s7ObjectToLoad, S7DownloadInstructionLoadBehaviorType loadBehavior, bool linkIn, List<S7DownloadInstruction> modifiedInstructions)
            : this(GetBlockType(s7ObjectToLoad), GetBlockNumber(s7ObjectToLoad), loadBehavior, linkIn, modifiedInstructions)
        {
            S7ObjectToLoad = s7ObjectToLoad;
        }

        /// <summary>
        /// A delete instruction: it names the online block only.
        /// </summary>
        internal S7DownloadInstruction(OamBlockType blockType, int blockNumber, S7DownloadInstructionLoadBehaviorType loadBehavior, bool linkIn, List<S7DownloadInstruction> modifiedInstructions)
        {
            m_ModifiedInstructions = modifiedInstructions ?? throw new ArgumentNullException(nameof(modifiedInstructions));
            BlockType = blockType;
            BlockNumber = blockNumber;
            m_LoadBehavior = loadBehavior;
            m_LinkIn = linkIn;
        }

        public ICoreObject S7ObjectToLoad { get; }

        public OamBlockType BlockType { get; }

        public int BlockNumber { get; }

        public S7DownloadInstructionLoadBehaviorType LoadBehavior
        {
            get { return m_LoadBehavior; }
            set
            {
                if (m_LoadBehavior != value)
                {
                    m_LoadBehavior = value;
                    MarkModified();
                }
            }
        }

        /// <summary>The block is linked into the running program after it (and the loads before it) are loaded.</summary>
        public bool LinkIn
        {
            get { return m_LinkIn; }
            set
            {
                if (m_LinkIn != value)
                {
                    m_LinkIn = value;
                    MarkModified();
                }
            }
        }

        internal void MarkModified()
        {
            if (!m_ModifiedInstructions.Contains(this))
            {
                m_ModifiedInstructions.Add(this);
            }
        }

        private static OamBlockType GetBlockType(ICoreObject block)
        {
            var sourceData = block?.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
            // The block types of the model and of the online access share their names (OB, FB, FC, DB, SFB, SFC).
            OamBlockType blockType;
            if (sourceData != null && Enum.TryParse(sourceData.BlockType.ToString(), out blockType))
            {
                return blockType;
            }
            return OamBlockType.NONE;
        }

        private static int GetBlockNumber(ICoreObject block)
        {
            var sourceData = block?.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
            return sourceData != null ? sourceData.Number : 0;
        }
    }
}

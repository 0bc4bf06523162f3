using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The business logic's load information of a classic download (kept in the load data's BusinessLogicLoadInfo): the
    /// ordered list of load and delete instructions. Changes are collected and reported together when
    /// FireS7DownloadDescriptionModifiedEvent is called.
    /// </summary>
    public class S7DownloadDescription
    {
        private readonly List<S7DownloadInstruction> m_InstructionList = new List<S7DownloadInstruction>();
        private readonly List<S7DownloadInstruction> m_ModifiedInstructions = new List<S7DownloadInstruction>();

        public event EventHandler<S7DownloadDescriptionModifiedEventArgs> S7DownloadDescriptionModified;

        public IList<S7DownloadInstruction> InstructionList
        {
            get { return m_InstructionList.AsReadOnly(); }
        }

        /// <summary>The controller has to be put into STOP for this download.</summary>
        public bool OperatingModeStopNeeded { get; set; }

        public S7DownloadInstruction AddLoadInstruction(ICoreObject s7ObjectToLoad, S7DownloadInstructionLoadBehaviorType loadBehavior, bool linkIn)
        {
            return InsertLoadInstruction(m_InstructionList.Count, s7ObjectToLoad, loadBehavior, linkIn);
        }

        public S7DownloadInstruction InsertLoadInstruction(int index, ICoreObject s7ObjectToLoad, S7DownloadInstructionLoadBehaviorType loadBehavior, bool linkIn)
        {
            return Insert(index, new S7DownloadInstruction(s7ObjectToLoad, loadBehavior, linkIn, m_ModifiedInstructions));
        }

        public S7DownloadInstruction AddDeleteInstruction(OamBlockType blockType, int blockNumber)
        {
            return InsertDeleteInstruction(m_InstructionList.Count, blockType, blockNumber);
        }

        public S7DownloadInstruction InsertDeleteInstruction(int index, OamBlockType blockType, int blockNumber)
        {
            return Insert(index, new S7DownloadInstruction(blockType, blockNumber, S7DownloadInstructionLoadBehaviorType.Delete, false, m_ModifiedInstructions));
        }

        public void RemoveAt(int index)
        {
            m_ModifiedInstructions.Remove(m_InstructionList[index]);
            m_InstructionList.RemoveAt(index);
        }

        public void Clear()
        {
            m_InstructionList.Clear();
            m_ModifiedInstructions.Clear();
        }

        /// <summary>
        /// Reports the instructions added or changed since the last call to the subscribers, and starts a new collection.
        /// </summary>
        public void FireS7DownloadDescriptionModifiedEvent()
        {
            var modifiedInstructions = new List<S7DownloadInstruction>(m_ModifiedInstructions);
            m_ModifiedInstructions.Clear();
            S7DownloadDescriptionModified?.Invoke(this, new S7DownloadDescriptionModifiedEventArgs(modifiedInstructions));
        }

        private S7DownloadInstruction Insert(int index, S7DownloadInstruction instruction)
        {
            m_InstructionList.Insert(index, instruction);
            instruction.MarkModified();
            return instruction;
        }
    }
}

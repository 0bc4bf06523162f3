/*
 * Holds the state of one detection pass: the current basic block, labels by name and a counter per
 * instruction block for basic block names. ResetCurrents clears the current basic block and the
 * labels, but the counters survive.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class BlockDetectorData : CommonDetectorData, IBlockDetectorData
    {
        /// <summary>
        /// Not cleared on reset, so names keep counting if the same instruction block is processed
        /// again.
        /// </summary>
        private readonly Dictionary<IInstructionBlock, int> m_Ids = new Dictionary<IInstructionBlock, int>();
        private readonly Dictionary<string, ITracerCheckMacroInstruction> m_Labels = new Dictionary<string, ITracerCheckMacroInstruction>();

        protected override void OnResetCurrents()
        {
            this.CurrentBasicBlock = null;
            this.m_Labels.Clear();
        }

        public IBasicBlock CurrentBasicBlock { get; set; }

        public string GetNextIdForCurrentBlock()
        {
            if (this.CurrentBlock == null)
            {
                throw new ArgumentException("CurrentBlock must not be null.");
            }

            if (!this.m_Ids.ContainsKey(this.CurrentBlock))
            {
                this.m_Ids.Add(this.CurrentBlock, 0);
            }

            // Post-increment makes the first call for a block return "BB_0_" followed by the block
            // name, and the next call "BB_1_" followed by the name.
            return string.Format("BB_{0}_{1}", this.m_Ids[this.CurrentBlock]++, this.CurrentBlock.Block.BlockName);
        }

        public bool TryGetLableFromName(string labelName, out ITracerCheckMacroInstruction label)
        {
            return this.m_Labels.TryGetValue(labelName, out label);
        }

        public void AddLabel(string labelName, ITracerCheckMacroInstruction label)
        {
            if (label == null)
            {
                throw new ArgumentNullException("label");
            }

            // Dictionary.Add throws on a duplicate label name within one instruction block,
            // because labels are cleared only on reset.
            this.m_Labels.Add(labelName, label);
        }
    }
}

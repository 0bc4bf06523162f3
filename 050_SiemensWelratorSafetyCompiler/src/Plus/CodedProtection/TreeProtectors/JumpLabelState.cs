/*
 * Per-block state for jump label protection; correction labels combine a running jump number with
 * the target label, for example Jump_0_To_L_CORR for the first jump to label L, then Jump_1_To_…
 * for the next one.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class JumpLabelState : IJumpLabelState
    {
        #region Fields
        /// <summary>
        /// Post-incremented, so the numbering starts at 0 and rises by one with each correction
        /// label.
        /// </summary>
        private uint m_JumpId;
        #endregion

        #region Implementation of IJumpLabelState

        public IInstructionBlock CurrentBlock { get; set; }
        public void CreateCorrectionLabel(ILabelValue labelValue)
        {
            CurrentCorrectionLabel = string.Format("Jump_{0}_To_{1}_CORR", m_JumpId++, labelValue.Label);
        }

        public string CurrentCorrectionLabel { get; private set; }
        #endregion
    }
}

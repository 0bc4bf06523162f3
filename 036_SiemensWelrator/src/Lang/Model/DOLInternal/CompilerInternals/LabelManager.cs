using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.Model.DOLInternal.CompilerInternals
{
    /// <summary>
    /// Numbers the labels of the code being expanded: each label gets the next id the first time it is
    /// seen (when it is created, or named by a jump), and keeps it until the ids are cleared.
    /// </summary>
    internal sealed class LabelManager
    {
        private readonly HashSet<ILabel> m_NumberedLabels = new HashSet<ILabel>();
        private int m_NextLabelId = 1;

        /// <summary>
        /// A null label (an operand that is no label) is passed over.
        /// </summary>
        public void SetLabelId(ILabel label)
        {
            if (label == null || !m_NumberedLabels.Add(label))
            {
                return;
            }

            label.LabelId = m_NextLabelId++;
        }

        public void ClearLabelIds()
        {
            m_NumberedLabels.Clear();
            m_NextLabelId = 1;
        }
    }
}

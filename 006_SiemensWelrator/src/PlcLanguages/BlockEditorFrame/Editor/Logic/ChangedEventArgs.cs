using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{

    /// <summary>
    /// Event arguments for the ChangedEvent when the blockUIModel has changed.
    /// </summary>
    public class ChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction, so every handler of one change sees the same relevance value.
        /// </summary>
        readonly TimestampRelevance m_TimestampRelevance;

        /// <summary>
        /// Timestamp relevance of the changed block UI model.
        /// </summary>
        public TimestampRelevance TimestampRelevance
        {
            get
            {
                return m_TimestampRelevance;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ChangedEventArgs"/> class.
        /// </summary>
        public ChangedEventArgs(TimestampRelevance timestampRelevance)
        {
            // Stored without validation; the meaning of each TimestampRelevance value belongs to
            // that type.
            m_TimestampRelevance = timestampRelevance;
        }
    }
}

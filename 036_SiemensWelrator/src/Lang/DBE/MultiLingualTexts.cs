using System.Collections.Generic;

namespace Siemens.Welrator.Lang.DBE
{
    /// <summary>
    /// Describes MultiLingual Text
    /// </summary>
    public class MultiLingualTexts
    {
        /// <summary>
        /// Gets the MultiLingual Text List
        /// </summary>
        public List<MultiLingualText> MultiLingualTextList
        {
            // The list is created at construction and cannot be replaced, only changed in place.
            get;
            private set;
        } = new List<MultiLingualText>();
    }
}

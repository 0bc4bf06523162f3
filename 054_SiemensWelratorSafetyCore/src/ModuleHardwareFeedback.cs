/*
 * Collects hardware feedback entries in a list in the order they are added, keeping duplicates,
 * until Clear empties it.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core
{
    public class ModuleHardwareFeedback : IModuleHardwareFeedback
    {
        private List<IHardwareFeedbackEntry> FeedbackEntries { get; }

        internal ModuleHardwareFeedback()
        {
            FeedbackEntries = new List<IHardwareFeedbackEntry>();
        }

        #region IModuleHardwareFeedback Members
        public void AddEntry(IHardwareFeedbackEntry entry)
        {
            FeedbackEntries.Add(entry);
        }

        public IEnumerable<IHardwareFeedbackEntry> Entries
        {
            // Returns the live list rather than a copy, so later AddEntry or Clear calls show
            // through an earlier result.
            get { return FeedbackEntries; }
        }

        public void Clear()
        {
            FeedbackEntries.Clear();
        }

        #endregion
    }
}

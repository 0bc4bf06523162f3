// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLFoldingManager:
// the folding of a text editor's logic - the uids of the collapsed nodes. A derived manager reads and writes them
// as XML; rebuilding the list from what was read replaces the collapsed nodes.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public abstract class PLLFoldingManager : IPLIFoldingManager, IDisposable
    {
        private readonly List<int> m_CollapsedList = new List<int>();

        protected PLLFoldingManager(IPLLogic plLogic)
        {
            PLLogic = plLogic;
        }

        public event EventHandler<PLIPersistedFoldingEventArgs> PersistedFoldingUpdated;

        public IPLLogic PLLogic { get; }

        public IList<int> CollapsedList => m_CollapsedList;

        public abstract void ReadXml(string foldingXml, bool isCompareNeeded);

        public abstract string WriteXml();

        /// <summary>
        /// The read uids become the collapsed nodes. When the result is to be compared with what is
        /// persisted and it differs, the listeners are told the folding to persist changed.
        /// </summary>
        protected void RecreateCollapsedListAndFoldNodes(List<int> collapsedList, bool isCompareNeeded)
        {
            string before = isCompareNeeded ? WriteXml() : null;

            m_CollapsedList.Clear();
            if (collapsedList != null)
            {
                m_CollapsedList.AddRange(collapsedList);
            }

            if (isCompareNeeded)
            {
                string after = WriteXml();
                if (!string.Equals(before, after, StringComparison.Ordinal))
                {
                    PersistedFoldingUpdated?.Invoke(this, new PLIPersistedFoldingEventArgs(after));
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_CollapsedList.Clear();
            }
        }
    }
}

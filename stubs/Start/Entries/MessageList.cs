// Stands in for the framework's message list: the messages logged below a message of the start's log, in order.
// No view is attached to it, so nothing is redrawn, exported or sorted for one.
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;

namespace Start.Entries
{
    public sealed class MessageList : IMessageList
    {
        readonly List<IMessageCell> m_Messages = new List<IMessageCell>();

        public int Count => m_Messages.Count;

        public int NumberOfListViewsAttached => 0;

        public int NumberOfMessagesNotDisplayedYet => m_Messages.FindAll(message => !message.AlreadyDisplayed).Count;

        public IMessageCell this[int index] => m_Messages[index];

        public event ListChangedEventHandler ListChanged;

        public int Add(IMessageCell item)
        {
            m_Messages.Add(item);
            OnListChanged();
            return m_Messages.Count - 1;
        }

        public int Insert(int index, IMessageCell item)
        {
            m_Messages.Insert(index, item);
            OnListChanged();
            return index;
        }

        public void Clear()
        {
            m_Messages.Clear();
            OnListChanged();
        }

        public bool Contains(IMessageCell item) => m_Messages.Contains(item);

        public int IndexOf(IMessageCell messageCell) => m_Messages.IndexOf(messageCell);

        public void Remove(IMessageCell messageCell)
        {
            if (m_Messages.Remove(messageCell))
            {
                OnListChanged();
            }
        }

        public IMessageCell RemoveAt(int index)
        {
            IMessageCell removed = m_Messages[index];
            m_Messages.RemoveAt(index);
            OnListChanged();
            return removed;
        }

        public IMessageCell Get(FeedbackId id, int startIndex)
        {
            for (int index = Math.Max(startIndex, 0); index < m_Messages.Count; index++)
            {
                if (Equals(m_Messages[index].Id, id))
                {
                    return m_Messages[index];
                }
            }
            return null;
        }

        /// <summary>The start writes no message files.</summary>
        public bool ExportToFile(FileFormat format, string fileName) => false;

        /// <summary>Nothing: no view shows the list, so its order stays the order of logging.</summary>
        public void Sort(SortOrderFields[] sortOrder, bool[] sortAscending)
        {
        }

        /// <summary>Nothing: the messages take their text from their own parameters.</summary>
        public void LanguageHasBeenSwitched()
        {
        }

        /// <summary>Tells the list's listeners that the message changed.</summary>
        public void Update(IMessageCell messageCell, NotificationUpdateParameters updateParameters)
        {
            if (m_Messages.Contains(messageCell))
            {
                OnListChanged();
            }
        }

        public IEnumerator GetEnumerator() => m_Messages.GetEnumerator();

        public void Dispose()
        {
        }

        void OnListChanged() => ListChanged?.Invoke(this, EventArgs.Empty);
    }
}

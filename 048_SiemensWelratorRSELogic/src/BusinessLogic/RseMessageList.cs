/*
 * Keeps IMessageCell objects in an in-memory list whose accessors return null or -1 instead of
 * throwing for out-of-range indexes or missing items. Add goes through Insert, and lookups by
 * FeedbackId scan the list linearly. ListChanged handlers are stored in a list of their own, while
 * sorting, updating and exporting do nothing.
 */
namespace Siemens.Welrator.RSE.Logic.BusinessLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal class RseMessageList : IMessageList, IEnumerable, IDisposable
    {
        private readonly IList<IMessageCell> m_MessageList;
        private readonly IList<ListChangedEventHandler> m_ListChangedEventHandlers;

        /// <summary>
        /// Null handlers are ignored; removing a handler takes out its first matching entry.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                if (value != null)
                {
                    this.m_ListChangedEventHandlers.Add(value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.m_ListChangedEventHandlers.Remove(value);
                }
            }
        }

        public RseMessageList()
        {
            this.m_MessageList = new List<IMessageCell>();
            this.m_ListChangedEventHandlers = new List<ListChangedEventHandler>();
        }

        public int Add(IMessageCell message)
        {
            // Appends at the end and returns the new index, or -1 when the message is null.
            return this.Insert(this.m_MessageList.Count, message);
        }

        public void Clear()
        {
            this.m_MessageList.Clear();
        }

        public bool Contains(IMessageCell message)
        {
            return this.m_MessageList.Contains(message);
        }

        /// <summary>
        /// Returns true without writing a file.
        /// </summary>
        public bool ExportToFile(FileFormat format, string fileName)
        {
            return true;
        }

        /// <summary>
        /// Returns the first cell at or after startIndex whose Id compares equal to id, or null
        /// when there is none.
        /// </summary>
        public IMessageCell Get(FeedbackId id, int startIndex)
        {
            IMessageCell messageCell = null;
            int messageIdx = this.IndexOf(id, startIndex);
            if (messageIdx >= 0)
            {
                messageCell = this.m_MessageList[messageIdx];
            }
            return messageCell;
        }

        public int IndexOf(IMessageCell message)
        {
            return this.m_MessageList.IndexOf(message);
        }

        public int Insert(int index, IMessageCell message)
        {
            int result = -1;
            if (message != null)
            {
                // A negative index means append. Example: with three cells, Insert(-5, m) puts m
                // at 3 and returns 3. An index above Count goes straight to List.Insert, which
                // throws ArgumentOutOfRangeException.
                result = index >= 0 ? index : this.m_MessageList.Count;
                this.m_MessageList.Insert(result, message);
            }
            return result;
        }

        public void LanguageHasBeenSwitched()
        {
        }

        public void Remove(IMessageCell message)
        {
            if (this.m_MessageList.Contains(message))
            {
                this.m_MessageList.Remove(message);
            }
        }

        /// <summary>
        /// An out-of-range index returns null and leaves the list unchanged instead of throwing.
        /// </summary>
        public IMessageCell RemoveAt(int index)
        {
            IMessageCell result = this.GetItem(index);
            if (result != null)
            {
                this.m_MessageList.RemoveAt(index);
            }
            return result;
        }

        public void Sort(SortOrderFields[] sortOrder, bool[] sortAscending)
        {
        }

        public void Update(IMessageCell message, FeedbackService.NotificationUpdateParameters updateParameters)
        {
        }

        /// <summary>
        /// Enumerates the live list, so changing the list during a foreach makes the List
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (IMessageCell cell in this.m_MessageList)
            {
                yield return cell;
            }
        }

        public int Count
        {
            get
            {
                return this.m_MessageList.Count;
            }
        }

        public int NumberOfListViewsAttached
        {
            get { return 0; }
        }

        /// <summary>
        /// Recounts on every read the cells whose AlreadyDisplayed is false.
        /// </summary>
        public int NumberOfMessagesNotDisplayedYet
        {
            get
            {
                int count = 0;
                foreach (IMessageCell msgCell in this.m_MessageList)
                {
                    if (!msgCell.AlreadyDisplayed)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Read-only indexer that gives null for any index outside 0 to Count - 1.
        /// </summary>
        public IMessageCell this[int index]
        {
            get
            {
                return this.GetItem(index);
            }
        }

        public void Dispose()
        {
            // There is nothing to do here ...
        }

        private IMessageCell GetItem(int index)
        {
            IMessageCell result = null;
            if (index >= 0 && index < this.m_MessageList.Count)
            {
                result = this.m_MessageList[index];
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when feedbackId is null or no cell from startIndex onward has an equal Id.
        /// </summary>
        private int IndexOf(FeedbackId feedbackId, int startIndex)
        {
            if (this.m_MessageList != null && feedbackId != null)
            {
                for (int i = startIndex; i < this.m_MessageList.Count; i++)
                {
                    if (this.m_MessageList[i].Id.CompareTo(feedbackId) == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}

// Stands in for the Syncfusion control library (no registry serves it): the tabs of a tab panel, in
// order. It tells the panel and the page collection of every tab added, removed or moved and of a
// change in a tab.
using System;
using System.Collections;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabDataCollection : CollectionBase
    {
        ITabData[] m_Clearing;

        internal event Action<int, ITabData> Inserted;

        internal event Action<int, ITabData> Removed;

        internal event Action<ITabData[]> Cleared;

        internal event Action<int, int> Moved;

        internal event EventHandler ItemChanged;

        public ITabData this[int index] => (ITabData)List[index];

        public int Add(ITabData data)
        {
            return List.Add(data);
        }

        public void Remove(ITabData data)
        {
            List.Remove(data);
        }

        public int IndexOf(ITabData data)
        {
            return List.IndexOf(data);
        }

        /// <summary>Moves the tab at <paramref name="from"/> to <paramref name="to"/>.</summary>
        public void Move(int from, int to)
        {
            if (from == to)
            {
                return;
            }
            object data = InnerList[from];
            InnerList.RemoveAt(from);
            InnerList.Insert(to, data);
            Moved?.Invoke(from, to);
        }

        protected override void OnValidate(object value)
        {
            if (!(value is ITabData))
            {
                throw new ArgumentException("Only an ITabData can be added.");
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            if (value is TabData data)
            {
                data.Changed += DataChanged;
            }
            Inserted?.Invoke(index, (ITabData)value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            if (value is TabData data)
            {
                data.Changed -= DataChanged;
            }
            Removed?.Invoke(index, (ITabData)value);
        }

        protected override void OnClear()
        {
            m_Clearing = new ITabData[Count];
            InnerList.CopyTo(m_Clearing);
        }

        protected override void OnClearComplete()
        {
            ITabData[] cleared = m_Clearing;
            m_Clearing = null;
            foreach (ITabData value in cleared)
            {
                if (value is TabData data)
                {
                    data.Changed -= DataChanged;
                }
            }
            Cleared?.Invoke(cleared);
        }

        void DataChanged(object sender, EventArgs e)
        {
            ItemChanged?.Invoke(sender, e);
        }
    }
}

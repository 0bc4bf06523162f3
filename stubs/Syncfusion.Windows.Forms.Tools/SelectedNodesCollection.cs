// Stands in for the Syncfusion control library (no registry serves it): the selected nodes of a
// TreeViewAdv. It tells CollectionChanged of each node added and removed, and can be made fixed
// size, which refuses every change (as during TreeViewAdv.BeforeSelect).
using System;
using System.Collections;
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SelectedNodesCollection : ArrayList
    {
        bool m_FixedSize;

        public event CollectionChangeEventHandler CollectionChanged;

        public new TreeNodeAdv this[int index]
        {
            get => (TreeNodeAdv)base[index];
            set
            {
                CheckFixedSize();
                base[index] = value;
            }
        }

        public override bool IsFixedSize => m_FixedSize;

        /// <summary>Makes the collection refuse (or again take) additions and removals.</summary>
        public void SetFixedSize(bool fixedSize)
        {
            m_FixedSize = fixedSize;
        }

        public override int Add(object value)
        {
            CheckFixedSize();
            int index = base.Add(value);
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
            return index;
        }

        public override void Insert(int index, object value)
        {
            CheckFixedSize();
            base.Insert(index, value);
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
        }

        public override void AddRange(ICollection c)
        {
            foreach (object value in c)
            {
                Add(value);
            }
        }

        public override void Remove(object obj)
        {
            CheckFixedSize();
            int index = IndexOf(obj);
            if (index != -1)
            {
                RemoveAt(index);
            }
        }

        public override void RemoveAt(int index)
        {
            CheckFixedSize();
            object node = base[index];
            base.RemoveAt(index);
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, node));
        }

        public override void Clear()
        {
            CheckFixedSize();
            base.Clear();
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <summary>A copy of the nodes, without the listeners and not fixed size.</summary>
        public override object Clone()
        {
            SelectedNodesCollection copy = new SelectedNodesCollection();
            foreach (object node in this)
            {
                copy.Add(node);
            }
            return copy;
        }

        void CheckFixedSize()
        {
            if (m_FixedSize)
            {
                throw new NotSupportedException("The selected nodes can't change now.");
            }
        }
    }
}

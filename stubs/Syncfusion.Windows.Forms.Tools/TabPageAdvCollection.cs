// Stands in for the Syncfusion control library (no registry serves it): the pages of a TabControlAdv,
// in the order of their tabs. Adding a page adds its tab to the panel and the page to the control;
// removing it (here, from the control or by removing its tab) takes away all three.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabPageAdvCollection : ArrayList
    {
        readonly TabPanelData m_Data;
        readonly Control m_Control;

        public TabPageAdvCollection(TabPanelData tabPanelData, ITabControl tabControl, ITabPanelDefaultProperties defaultProperties)
        {
            m_Data = tabPanelData;
            m_Control = tabControl.GetControl();
            m_Data.TabsData.Removed += (index, data) => Drop(data);
            m_Data.TabsData.Cleared += cleared => Array.ForEach(cleared, Drop);
            m_Data.TabsData.Moved += TabMoved;
        }

        public new TabPageAdv this[int index] => (TabPageAdv)base[index];

        /// <summary>The page whose tab is <paramref name="data"/>, or null.</summary>
        public static TabPageAdv GetTabPageAdvOfTabData(TabPageAdvCollection pages, ITabData data)
        {
            foreach (TabPageAdv page in pages)
            {
                if (page.TabData == data)
                {
                    return page;
                }
            }
            return null;
        }

        public int Add(TabPageAdv page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            int index = IndexOf(page);
            if (index != -1)
            {
                return index;
            }
            page.Visible = false;
            index = base.Add(page);
            m_Data.TabsData.Add(page.TabData);
            if (page.Parent != m_Control)
            {
                m_Control.Controls.Add(page);
            }
            return index;
        }

        public override int Add(object value)
        {
            return Add((TabPageAdv)value);
        }

        public override void Remove(object obj)
        {
            int index = IndexOf(obj);
            if (index != -1)
            {
                RemoveAt(index);
            }
        }

        public override void RemoveAt(int index)
        {
            TabPageAdv page = this[index];
            base.RemoveAt(index);
            m_Data.TabsData.Remove(page.TabData);
            Detach(page);
        }

        public override void Clear()
        {
            m_Data.TabsData.Clear();
        }

        void Drop(ITabData data)
        {
            TabPageAdv page = GetTabPageAdvOfTabData(this, data);
            if (page != null)
            {
                base.RemoveAt(IndexOf(page));
                Detach(page);
            }
        }

        void Detach(TabPageAdv page)
        {
            page.Visible = false;
            if (page.Parent == m_Control)
            {
                m_Control.Controls.Remove(page);
            }
        }

        void TabMoved(int from, int to)
        {
            object page = base[from];
            base.RemoveAt(from);
            base.Insert(to, page);
        }
    }
}

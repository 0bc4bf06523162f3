// Stands in for the Syncfusion control library (no registry serves it): what one tab shows. A
// change tells the collection holding it, so the panel lays its tabs out again.
using System;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabData : ITabData
    {
        string m_Text = string.Empty;
        int m_ImageIndex = -1;
        bool m_Enabled = true, m_Visible = true;

        internal event EventHandler Changed;

        public string Text { get => m_Text; set => Set(ref m_Text, value ?? string.Empty); }

        public int ImageIndex { get => m_ImageIndex; set => Set(ref m_ImageIndex, value); }

        public bool Enabled { get => m_Enabled; set => Set(ref m_Enabled, value); }

        public bool Visible { get => m_Visible; set => Set(ref m_Visible, value); }

        protected void Set<T>(ref T field, T value)
        {
            if (!Equals(field, value))
            {
                field = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

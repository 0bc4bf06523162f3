// Stands in for the Syncfusion control library (no registry serves it): the settings and tabs of a
// tab panel, shared by its control and renderer. A change of a setting or of the tabs is told
// through PropertyChanged; the selected tab changes only when SelectedIndexChanging lets it, and
// follows its tab when tabs are added, removed or moved.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabPanelData : ITabPanelData
    {
        TabAlignment m_Alignment = TabAlignment.Top;
        BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
        Color m_FixedSingleBorderColor = Color.Empty, m_BackColor = Color.Empty, m_ActiveTabColor = Color.Empty, m_InactiveTabColor = Color.Empty;
        SizeF m_TabSize = SizeF.Empty;
        int m_TabGap, m_SelectedIndex = -1;
        bool m_Multiline, m_KeepSelectedTabInFrontRow = true, m_RotateTextWhenVertical, m_RotateText180WhenLeftAligned, m_HotTrack, m_ShowToolTips, m_UserMoveTabs;
        TabSizeMode m_SizeMode = TabSizeMode.Normal;
        Point m_Padding = new Point(8, 3);
        Font m_Font, m_ActiveTabFont;
        ImageList m_ImageList;
        StringAlignment m_TextAlignment = StringAlignment.Center, m_TextLineAlignment = StringAlignment.Center;
        RelativeImageAlignment m_ImageAlignmentR = RelativeImageAlignment.LeftOfText;
        string m_TabStyle = TabRenderer3D.TabStyleName;

        public TabPanelData(ITabControl tabControl)
        {
            TabsData = new TabDataCollection();
            TabsData.Inserted += TabInserted;
            TabsData.Removed += TabRemoved;
            TabsData.Cleared += TabsCleared;
            TabsData.Moved += TabMoved;
            TabsData.ItemChanged += (s, e) => OnPropertyChanged(nameof(TabsData));
        }

        public event TabPanelPropertyChangedEventHandler PropertyChanged;

        public event SelectedIndexChangingEventHandler SelectedIndexChanging;

        public TabDataCollection TabsData { get; }

        /// <summary>The selected tab, -1 for none. A handler of SelectedIndexChanging can refuse a change.</summary>
        public int SelectedIndex
        {
            get => m_SelectedIndex;
            set
            {
                if (value < -1 || value >= TabsData.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "There is no tab " + value + " (" + TabsData.Count + " tabs).");
                }
                if (value == m_SelectedIndex)
                {
                    return;
                }
                SelectedIndexChangingEventArgs e = new SelectedIndexChangingEventArgs(value);
                SelectedIndexChanging?.Invoke(this, e);
                if (!e.Cancel)
                {
                    m_SelectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        /// <summary>Whether the tab can be selected: it exists, is shown and, unless
        /// <paramref name="checkEnabled"/> is false, is enabled.</summary>
        public bool IsTabSelectable(int index, bool checkEnabled)
        {
            if (index < 0 || index >= TabsData.Count)
            {
                return false;
            }
            ITabData data = TabsData[index];
            return data.Visible && (!checkEnabled || data.Enabled);
        }

        public TabAlignment Alignment { get => m_Alignment; set => Set(ref m_Alignment, value, nameof(Alignment)); }

        public BorderStyle BorderStyle { get => m_BorderStyle; set => Set(ref m_BorderStyle, value, nameof(BorderStyle)); }

        public Color FixedSingleBorderColor { get => m_FixedSingleBorderColor; set => Set(ref m_FixedSingleBorderColor, value, nameof(FixedSingleBorderColor)); }

        public SizeF TabSize { get => m_TabSize; set => Set(ref m_TabSize, value, nameof(TabSize)); }

        public int TabGap { get => m_TabGap; set => Set(ref m_TabGap, value, nameof(TabGap)); }

        public bool Multiline { get => m_Multiline; set => Set(ref m_Multiline, value, nameof(Multiline)); }

        public bool KeepSelectedTabInFrontRow { get => m_KeepSelectedTabInFrontRow; set => Set(ref m_KeepSelectedTabInFrontRow, value, nameof(KeepSelectedTabInFrontRow)); }

        public TabSizeMode SizeMode { get => m_SizeMode; set => Set(ref m_SizeMode, value, nameof(SizeMode)); }

        public Point Padding { get => m_Padding; set => Set(ref m_Padding, value, nameof(Padding)); }

        public Color BackColor { get => m_BackColor; set => Set(ref m_BackColor, value, nameof(BackColor)); }

        public Font Font { get => m_Font; set => Set(ref m_Font, value, nameof(Font)); }

        public Font ActiveTabFont { get => m_ActiveTabFont; set => Set(ref m_ActiveTabFont, value, nameof(ActiveTabFont)); }

        public Color ActiveTabColor { get => m_ActiveTabColor; set => Set(ref m_ActiveTabColor, value, nameof(ActiveTabColor)); }

        public Color InactiveTabColor { get => m_InactiveTabColor; set => Set(ref m_InactiveTabColor, value, nameof(InactiveTabColor)); }

        public StringAlignment TextAlignment { get => m_TextAlignment; set => Set(ref m_TextAlignment, value, nameof(TextAlignment)); }

        public StringAlignment TextLineAlignment { get => m_TextLineAlignment; set => Set(ref m_TextLineAlignment, value, nameof(TextLineAlignment)); }

        public RelativeImageAlignment ImageAlignmentR { get => m_ImageAlignmentR; set => Set(ref m_ImageAlignmentR, value, nameof(ImageAlignmentR)); }

        public bool RotateTextWhenVertical { get => m_RotateTextWhenVertical; set => Set(ref m_RotateTextWhenVertical, value, nameof(RotateTextWhenVertical)); }

        public bool RotateText180WhenLeftAligned { get => m_RotateText180WhenLeftAligned; set => Set(ref m_RotateText180WhenLeftAligned, value, nameof(RotateText180WhenLeftAligned)); }

        public bool HotTrack { get => m_HotTrack; set => Set(ref m_HotTrack, value, nameof(HotTrack)); }

        public bool ShowToolTips { get => m_ShowToolTips; set => Set(ref m_ShowToolTips, value, nameof(ShowToolTips)); }

        public bool UserMoveTabs { get => m_UserMoveTabs; set => Set(ref m_UserMoveTabs, value, nameof(UserMoveTabs)); }

        /// <summary>The name of the tab style (see ReflectionHelper).</summary>
        public string TabStyle { get => m_TabStyle; set => Set(ref m_TabStyle, value, nameof(TabStyle)); }

        /// <summary>The images of the tabs; a new image list lays the tabs out again.</summary>
        public ImageList ImageList
        {
            get => m_ImageList;
            set
            {
                if (m_ImageList == value)
                {
                    return;
                }
                if (m_ImageList != null)
                {
                    m_ImageList.RecreateHandle -= ImageListChanged;
                }
                m_ImageList = value;
                if (m_ImageList != null)
                {
                    m_ImageList.RecreateHandle += ImageListChanged;
                }
                OnPropertyChanged(nameof(ImageList));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new TabPanelPropertyChangedEventArgs(propertyName));
        }

        void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(propertyName);
            }
        }

        void ImageListChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(ImageList));
        }

        void TabInserted(int index, ITabData data)
        {
            if (m_SelectedIndex == -1)
            {
                m_SelectedIndex = index;
                OnPropertyChanged(nameof(SelectedIndex));
            }
            else if (index <= m_SelectedIndex)
            {
                m_SelectedIndex++;
            }
            OnPropertyChanged(nameof(TabsData));
        }

        void TabRemoved(int index, ITabData data)
        {
            if (index < m_SelectedIndex)
            {
                m_SelectedIndex--;
            }
            else if (index == m_SelectedIndex)
            {
                // The tab that took its place is selected, or the new last tab.
                m_SelectedIndex = Math.Min(index, TabsData.Count - 1);
                OnPropertyChanged(nameof(SelectedIndex));
            }
            OnPropertyChanged(nameof(TabsData));
        }

        void TabsCleared(ITabData[] cleared)
        {
            if (m_SelectedIndex != -1)
            {
                m_SelectedIndex = -1;
                OnPropertyChanged(nameof(SelectedIndex));
            }
            OnPropertyChanged(nameof(TabsData));
        }

        void TabMoved(int from, int to)
        {
            if (m_SelectedIndex == from)
            {
                m_SelectedIndex = to;
            }
            else if (from < m_SelectedIndex && m_SelectedIndex <= to)
            {
                m_SelectedIndex--;
            }
            else if (to <= m_SelectedIndex && m_SelectedIndex < from)
            {
                m_SelectedIndex++;
            }
            OnPropertyChanged(nameof(TabsData));
        }
    }
}

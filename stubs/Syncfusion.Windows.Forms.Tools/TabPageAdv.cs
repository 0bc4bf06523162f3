// Stands in for the Syncfusion control library (no registry serves it): a page of a TabControlAdv:
// a panel whose text, image and state its tab (TabData) shows.
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    [ToolboxItem(false)]
    public class TabPageAdv : Panel
    {
        public TabPageAdv()
        {
            TabData = CreateDefaultTabData();
        }

        public TabPageAdv(string text)
            : this()
        {
            Text = text;
        }

        /// <summary>What the page's tab shows.</summary>
        [Browsable(false)]
        public ITabData TabData { get; }

        [Browsable(true)]
        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                TabData.Text = value;
            }
        }

        /// <summary>The tab's image in the control's ImageList, -1 for none.</summary>
        public int ImageIndex
        {
            get => TabData.ImageIndex;
            set => TabData.ImageIndex = value;
        }

        /// <summary>Whether the tab can be selected.</summary>
        public bool TabEnabled
        {
            get => TabData.Enabled;
            set => TabData.Enabled = value;
        }

        /// <summary>Whether the tab is shown.</summary>
        public bool TabVisible
        {
            get => TabData.Visible;
            set => TabData.Visible = value;
        }

        protected virtual ITabData CreateDefaultTabData()
        {
            return new TabData();
        }

        public override string ToString()
        {
            return "TabPageAdv: {" + Text + "}";
        }
    }
}

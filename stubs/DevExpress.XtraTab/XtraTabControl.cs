// Stands in for the DevExpress control library (no registry serves it): a tab control: page headers in a
// row above the selected page.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraTab.ViewInfo;
namespace DevExpress.XtraTab
{
    public class XtraTabControl : Control
    {
        public const int HeaderHeight = 24;
        public const int HeaderPadding = 8;

        private XtraTabPage selectedTabPage;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            ViewInfo = new BaseTabControlViewInfo(this);
            LookAndFeel = new UserLookAndFeel(UserLookAndFeel.Default);
        }

        public event TabPageChangedEventHandler SelectedPageChanged;

        public XtraTabPageCollection TabPages { get; }

        public BaseTabControlViewInfo ViewInfo { get; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public UserLookAndFeel LookAndFeel { get; }

        public XtraTabPage SelectedTabPage
        {
            get { return selectedTabPage; }
            set
            {
                if (selectedTabPage == value || (value != null && !TabPages.Contains(value)))
                {
                    return;
                }
                XtraTabPage prevPage = selectedTabPage;
                selectedTabPage = value;
                foreach (XtraTabPage page in TabPages)
                {
                    page.Visible = page == value;
                }
                OnSelectedPageChanged(this, new ViewInfoTabPageChangedEventArgs(prevPage, value));
            }
        }

        public int SelectedTabPageIndex
        {
            get { return selectedTabPage == null ? -1 : TabPages.IndexOf(selectedTabPage); }
            set { SelectedTabPage = value >= 0 && value < TabPages.Count ? TabPages[value] : null; }
        }

        public UserLookAndFeel GetActiveLookAndFeel()
        {
            return LookAndFeel;
        }

        protected virtual void OnSelectedPageChanged(object sender, ViewInfoTabPageChangedEventArgs e)
        {
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(e.PrevPage, e.Page));
        }

        internal void OnPageAdded(XtraTabPage page)
        {
            page.Bounds = new Rectangle(0, HeaderHeight, Width, System.Math.Max(0, Height - HeaderHeight));
            page.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(page);
            if (selectedTabPage == null)
            {
                SelectedTabPage = page;
            }
            else
            {
                page.Visible = false;
            }
            Invalidate();
        }

        internal void OnPageRemoved(XtraTabPage page)
        {
            Controls.Remove(page);
            if (selectedTabPage == page)
            {
                selectedTabPage = null;
                SelectedTabPage = TabPages.Count > 0 ? TabPages[0] : null;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (BaseTabPageViewInfo pageInfo in ViewInfo.HeaderInfo.AllPages)
            {
                ButtonState state = pageInfo.Page == selectedTabPage ? ButtonState.Pushed : ButtonState.Normal;
                ControlPaint.DrawButton(e.Graphics, pageInfo.Bounds, state);
                TextRenderer.DrawText(e.Graphics, pageInfo.Page.Text, Font, pageInfo.Bounds, ForeColor);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (BaseTabPageViewInfo pageInfo in ViewInfo.HeaderInfo.AllPages)
            {
                if (pageInfo.Bounds.Contains(e.Location))
                {
                    SelectedTabPage = pageInfo.Page;
                    break;
                }
            }
        }
    }
}

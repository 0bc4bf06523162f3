// Stands in for the DevExpress control library (no registry serves it): a designer frame with a caption, a
// main panel, a panel of buttons and a property grid; a frame built on it fills the panels and sets it up
// in InitComponent once it is given what it edits (InitFrame).
using System;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils.Frames
{
    public class XtraPGFrame : UserControl
    {
        protected PropertyGrid pgMain;
        protected Panel pnlControl;
        protected Panel pnlMain;
        protected Label lbCaption;

        public XtraPGFrame(int imageIndex)
        {
            ImageIndex = imageIndex;
            lbCaption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Font, FontStyle.Bold) };
            pnlControl = new Panel { Dock = DockStyle.Top, Height = 32 };
            pnlMain = new Panel { Dock = DockStyle.Left, Width = 172 };
            pgMain = new PropertyGrid { Dock = DockStyle.Fill };
        }

        // The frame's picture in the designer's list of frames.
        public int ImageIndex { get; }

        public XtraFrameBaseInit InitInfo { get; private set; }

        public void InitFrame(XtraFrameBaseInit initInfo)
        {
            InitInfo = initInfo;
            lbCaption.Text = initInfo == null ? string.Empty : initInfo.Caption;
            InitComponent();
        }

        public virtual void InitComponent()
        {
        }

        // Where the property grid finds design services for what it shows.
        protected virtual IServiceProvider GetPropertyGridServiceProvider()
        {
            return InitInfo == null ? null : InitInfo.ServiceProvider;
        }
    }
}

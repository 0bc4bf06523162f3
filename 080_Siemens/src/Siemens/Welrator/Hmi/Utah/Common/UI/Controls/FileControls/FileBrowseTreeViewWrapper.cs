/*
 * A borderless panel that holds one FileBrowseTreeView, docked to fill it without lines or
 * plus/minus glyphs and exposed through the FileBrowseTreeView property.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    public class FileBrowseTreeViewWrapper : Panel
    {
        System.ComponentModel.Container components;
        private FileBrowseTreeView fileTreeView;

        public FileBrowseTreeView FileBrowseTreeView => fileTreeView;

        public FileBrowseTreeViewWrapper()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.fileTreeView = new FileBrowseTreeView();
            // 
            // fileTreeView
            //
            this.fileTreeView.Location = new Point(56, 96);
            this.fileTreeView.Name = "fileTreeView";
            this.fileTreeView.Nodes.AddRange(new TreeNode[]
            {
                new TreeNode("Desktop",
                    new TreeNode[] {new TreeNode("Recycle Bin")})
            });
            this.fileTreeView.ShowLines = false;
            this.fileTreeView.ShowPlusMinus = false;
            this.fileTreeView.ShowRootLines = false;
            this.fileTreeView.Size = new Size(368, 168);
            this.fileTreeView.TabIndex = 2;
            // 
            // FileBrowseTreeViewWrapper
            //
            this.fileTreeView.BorderStyle = BorderStyle.None;
            this.fileTreeView.Dock = DockStyle.Fill;
            this.Controls.Add(this.fileTreeView);
        }
    }
}

// Stands in for the host framework's view frame: the frame of one view on an editor's page, a panel that holds the view's
// control. It serves its view the frames it stands in (the view frame, the page, the editor) and the path navigation bar;
// it closes with its editor.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    sealed class ViewFrame : IViewFrame
    {
        readonly EditorPageFrame m_Page;

        public ViewFrame(string viewId, IView view, EditorPageFrame page, IWorkingContext workingContext)
        {
            ViewId = viewId;
            View = view;
            m_Page = page;
            WorkingContext = workingContext;
            page.ViewFrames.Add(this);
            page.FrameControl.Controls.Add(FrameControl);
        }

        public string ViewId { get; }

        public IView View { get; }

        public IWorkingContext WorkingContext { get; }

        public PathNavigator PathNavigator { get; } = new PathNavigator();

        public Control FrameControl { get; } = new Panel { Dock = DockStyle.Fill };

        public MultiLanguageString Caption { get; set; }

        public string Id => m_Page.Id + "/" + ViewId;

        /// <summary>The frame is on an editor's page, in no other view frame.</summary>
        public IViewFrame ParentFrame => null;

        IFrame IFrame.ParentFrame => m_Page;

        public bool Visible => FrameControl.Visible && m_Page.ParentFrame.Visible;

        public bool IsClosed => m_Page.ParentFrame.IsClosed;

        public bool CanActivate => !IsClosed;

        public event EventHandler Activated;

        public event EventHandler VisibleChanged
        {
            add => FrameControl.VisibleChanged += value;
            remove => FrameControl.VisibleChanged -= value;
        }

        public event CancelEventHandler Closing;

        public event EventHandler Closed;

        public event EventHandler VisibleChanging
        {
            add => m_Page.ParentFrame.VisibleChanging += value;
            remove => m_Page.ParentFrame.VisibleChanging -= value;
        }

        public void Activate(bool setFocus) => m_Page.ParentFrame.Activate(setFocus);

        public void Close() => m_Page.ParentFrame.Close();

        /// <summary>The start shows no toolbar.</summary>
        public void UpdateToolbar()
        {
        }

        internal void OnActivated() => Activated?.Invoke(this, EventArgs.Empty);

        internal void OnClosing(CancelEventArgs e) => Closing?.Invoke(this, e);

        internal void OnClosed() => Closed?.Invoke(this, EventArgs.Empty);

        public object GetService(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            if (serviceType == typeof(IPathNavigator))
            {
                return PathNavigator;
            }
            return m_Page.GetService(serviceType);
        }
    }
}

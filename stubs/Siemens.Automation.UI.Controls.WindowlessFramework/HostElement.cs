// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.HostElement: the root
// of a tree of windowless elements, drawn on one scrollable WinForms control that it adds to a container. It hosts
// the auto-completion controls its elements open, and keeps their size in a session info.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class HostElement : UIElement, IDisposable, IAutoCompletionSessionInfoSupport
    {
        private readonly ScrollableControl m_Control = new ScrollableControl { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly ToolTip m_CellTip = new ToolTip();
        private float m_ScaleTransform = 1f;

        public event EventHandler ZoomChanged;

        public event EventHandler AutoCompletionControlOpening;

        public event EventHandler AutoCompletionControlClosing;

        /// <summary>Keeps the size of the auto-completion control (a WinForms control) in the session info.</summary>
        public void RetreiveSessionInfo(object autoCompletionControl, ref AutoCompletionSessionInfo sessionInfo)
        {
            if (autoCompletionControl is Control control)
            {
                sessionInfo = sessionInfo ?? new AutoCompletionSessionInfo();
                sessionInfo.AutoCompletionInfo = new Utils.SessionInfo(control.Name, control.Width, control.Height);
            }
        }

        /// <summary>Gives the auto-completion control (a WinForms control) the size kept in the session info.</summary>
        public void LoadSessionInfo(object autoCompletionControl, ref AutoCompletionSessionInfo sessionInfo)
        {
            if (autoCompletionControl is Control control && sessionInfo?.AutoCompletionInfo != null)
            {
                control.Size = new Size(sessionInfo.AutoCompletionInfo.Width, sessionInfo.AutoCompletionInfo.Height);
            }
        }

        public Control ParentContainer => m_Control.Parent;

        /// <summary>The control the tree is drawn on (its elements invalidate and measure on it).</summary>
        internal Control Control => m_Control;

        /// <summary>Whether the host's control shows scroll bars when its elements don't fit.</summary>
        public bool AutoScroll
        {
            get { return m_Control.AutoScroll; }
            set { m_Control.AutoScroll = value; }
        }

        public Point AutoScrollPosition
        {
            get { return m_Control.AutoScrollPosition; }
            set { m_Control.AutoScrollPosition = value; }
        }

        public Rectangle ClientRectangle => m_Control.ClientRectangle;

        public bool IsDisposed => m_Control.IsDisposed;

        public float ScaleTransform
        {
            get { return m_ScaleTransform; }
            set
            {
                if (m_ScaleTransform == value) return;
                m_ScaleTransform = value;
                ZoomChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddToContainer(Control container) => container.Controls.Add(m_Control);

        public Rectangle RectangleToScreen(Rectangle rectangle) => m_Control.RectangleToScreen(rectangle);

        public Point PointToClient(Point point) => m_Control.PointToClient(point);

        public void Update() => m_Control.Update();

        public void ShowCellTip(string text, Point screenLocation) =>
            m_CellTip.Show(text, m_Control, m_Control.PointToClient(screenLocation));

        public void HideCellTip() => m_CellTip.Hide(m_Control);

        public void Dispose()
        {
            m_CellTip.Dispose();
            m_Control.Parent?.Controls.Remove(m_Control);
            m_Control.Dispose();
        }
    }
}

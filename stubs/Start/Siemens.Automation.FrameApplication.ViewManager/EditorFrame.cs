// Stands in for the host framework's editor frame: a plain form (under Xvfb) that shows the editor's page with its view,
// titled by the editor's short caption. Closing it, by Close or by the form's own close, asks the editor's frames first (a
// Closing handler may cancel), then closes its view through the frame group and the form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    sealed class EditorFrame : IEditorFrame
    {
        static int s_Count;
        readonly EditorFrameGroup m_Group;
        readonly Form m_Form;
        MultiLanguageString m_ShortCaption;

        public EditorFrame(EditorFrameGroup group)
        {
            m_Group = group;
            Id = InstanceName = "Editor_" + ++s_Count;
            m_Form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), ClientSize = new Size(800, 600) };
            m_Form.FormClosing += (s, e) =>
            {
                if (!IsClosed)
                {
                    Close();
                    e.Cancel = !IsClosed;
                }
            };
        }

        public EditorPageFrame Page { get; set; }

        public MultiLanguageString Caption { get; set; }

        public MultiLanguageString ShortCaption
        {
            get => m_ShortCaption;
            set
            {
                m_ShortCaption = value;
                m_Form.Text = value?.ToString();
            }
        }

        public Icon Icon
        {
            get => m_Form.Icon;
            set => m_Form.Icon = value;
        }

        public EditorState EditorState { get; set; }

        public IFrame ParentFrame => null;

        public string Id { get; }

        public string InstanceName { get; }

        public Control FrameControl => m_Form;

        public bool Visible => m_Form.Visible;

        public bool IsClosed { get; private set; }

        public IViewFrame ActiveViewFrame => Page?.ViewFrames.FirstOrDefault();

        public event CancelEventHandler Closing;

        public event EventHandler Closed;

        public event EventHandler VisibleChanging;

        internal void Show()
        {
            VisibleChanging?.Invoke(this, EventArgs.Empty);
            m_Form.Show();
        }

        public void Activate(bool setFocus)
        {
            m_Form.Activate();
            foreach (ViewFrame frame in Page.ViewFrames)
            {
                frame.OnActivated();
            }
        }

        public void Close()
        {
            if (IsClosed)
            {
                return;
            }
            var closing = new CancelEventArgs();
            Closing?.Invoke(this, closing);
            foreach (ViewFrame frame in Page.ViewFrames.ToArray())
            {
                frame.OnClosing(closing);
            }
            if (closing.Cancel || !Page.ViewFrames.All(f => f.View.CanClose()))
            {
                return;
            }
            IsClosed = true;
            foreach (ViewFrame frame in Page.ViewFrames)
            {
                m_Group.Closed(frame);
            }
            m_Form.Close();
            m_Form.Dispose();
            Closed?.Invoke(this, EventArgs.Empty);
            foreach (ViewFrame frame in Page.ViewFrames)
            {
                frame.OnClosed();
            }
        }

        public IEnumerable<T> GetChildFrames<T>() => new[] { Page }.OfType<T>();

        public IEnumerable<T> GetChildFramesRecursive<T>() => new IFrame[] { Page }.Concat(Page.ViewFrames).OfType<T>();

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }
}

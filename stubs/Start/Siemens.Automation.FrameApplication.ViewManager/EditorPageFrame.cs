// Stands in for the host framework's editor page frame: the page of an editor frame that holds its view frames, a panel
// that fills the editor's form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    /// <summary>
    /// A panel filling its editor's form that lists the view frames added to it; its events,
    /// activation, closing and any service it is not itself are all passed to the editor.
    /// </summary>
    sealed class EditorPageFrame : IEditorPageFrame
    {
        readonly EditorFrame m_Editor;

        public EditorPageFrame(EditorFrame editor)
        {
            m_Editor = editor;
            editor.Page = this;
            editor.FrameControl.Controls.Add(FrameControl);
        }

        public IList<ViewFrame> ViewFrames { get; } = new List<ViewFrame>();

        public IEditorFrame ParentFrame => m_Editor;

        IFrame IFrame.ParentFrame => m_Editor;

        public MultiLanguageString Caption { get; set; }

        public string Id => m_Editor.Id + "/Page";

        public Control FrameControl { get; } = new Panel { Dock = DockStyle.Fill };

        public bool Visible => FrameControl.Visible;

        public event CancelEventHandler Closing
        {
            add => m_Editor.Closing += value;
            remove => m_Editor.Closing -= value;
        }

        public event EventHandler Closed
        {
            add => m_Editor.Closed += value;
            remove => m_Editor.Closed -= value;
        }

        public event EventHandler VisibleChanging
        {
            add => m_Editor.VisibleChanging += value;
            remove => m_Editor.VisibleChanging -= value;
        }

        public void Activate(bool setFocus) => m_Editor.Activate(setFocus);

        /// <summary>The page closes with its editor.</summary>
        public void Close() => m_Editor.Close();

        public IEnumerable<T> GetChildFrames<T>() => ViewFrames.OfType<T>();

        public IEnumerable<T> GetChildFramesRecursive<T>() => ViewFrames.OfType<T>();

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : m_Editor.GetService(serviceType);
    }
}

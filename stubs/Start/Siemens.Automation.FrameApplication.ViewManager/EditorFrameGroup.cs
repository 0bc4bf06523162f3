// Stands in for the host framework's editor frame group (what the view manager's CreateEditorFrameGroup gives): Show makes
// the view of the id (the view class of the parts whose full name it is: created, attached to the group's working context
// and post-attached, handed its payload, then its frame), puts it in a view frame on the page of an editor frame, and shows
// the editor as a plain form, one of the view manager's open editors until it closes (a view that throws on taking its
// frame is closed and detached again, not opened). The group keeps the undo
// registrations and background logic for the editor's lifetime and disposes the logic with the editor.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.Undo;
using Start;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    sealed class EditorFrameGroup : IEditorFrameGroup
    {
        readonly IWorkingContext m_WorkingContext;
        readonly IList<IEditorFrame> m_Open;
        readonly List<IFrame> m_Frames = new List<IFrame>();
        readonly List<object> m_BackgroundLogic = new List<object>();
        int m_Initializing;

        /// <summary>A group of the working context; its editor is among <paramref name="open"/> while it is open.</summary>
        public EditorFrameGroup(IWorkingContext workingContext, IList<IEditorFrame> open)
        {
            m_WorkingContext = workingContext;
            m_Open = open;
        }

        /// <summary>The undo stacks registered for the group's editor.</summary>
        public IList<RegisterUndoSupportParams> UndoSupport { get; } = new List<RegisterUndoSupportParams>();

        public IDisposable Init()
        {
            BeginInit();
            return new EndOfInit(this);
        }

        public void BeginInit() => m_Initializing++;

        public void EndInit()
        {
            if (m_Initializing == 0)
            {
                throw new InvalidOperationException("EndInit without BeginInit");
            }
            m_Initializing--;
        }

        public IEnumerable<T> GetFrames<T>() => m_Frames.OfType<T>();

        public IFrame Show(string viewId, object payload) => Show(viewId, payload, m_WorkingContext) as IFrame;

        public object Show(string viewId, object payload, IWorkingContext workingContext)
        {
            Type type = Host.Parts.SelectMany(Host.Types).FirstOrDefault(t => t.FullName == viewId && typeof(IView).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new ArgumentException($"no view {viewId}", nameof(viewId));
            IView view = (IView)Activator.CreateInstance(type, true);
            if (view is IDlc dlc)
            {
                if (!dlc.Attach(workingContext))
                {
                    throw new InvalidOperationException($"the view {viewId} does not attach");
                }
                dlc.PostAttach();
            }
            view.SetPayload(payload);
            var editor = new EditorFrame(this);
            var page = new EditorPageFrame(editor);
            var frame = new ViewFrame(viewId, view, page, workingContext);
            m_Frames.Add(editor);
            m_Frames.Add(page);
            m_Frames.Add(frame);
            try
            {
                view.ViewFrame = frame;
            }
            catch
            {
                // A view that fails to take its frame is not opened: it is closed and detached again, so that nothing of it
                // stays subscribed (what its close throws of the half-made view is dropped), and the failure goes to the caller.
                m_Frames.RemoveRange(m_Frames.Count - 3, 3);
                try
                {
                    view.Close();
                    if (view is IDlc attached)
                    {
                        attached.PreDetach();
                        attached.Detach();
                    }
                }
                catch (Exception)
                {
                }
                throw;
            }
            frame.FrameControl.Controls.Add(view.Control);
            m_Open.Add(editor);
            editor.Show();
            return frame;
        }

        public void RegisterEditorBackgroundLogic(object backgroundLogic) => m_BackgroundLogic.Add(backgroundLogic);

        public void RegisterUndoSupport(RegisterUndoSupportParams parameters) => UndoSupport.Add(parameters);

        public void RegisterUndoSupport(string undoStackId, MultiLanguageString undoContextName, string commandId, System.Collections.IList commandObjects,
            IDictionary<string, string> arguments)
        {
            UndoSupport.Add(new RegisterUndoSupportParams(undoStackId, undoContextName, commandId, commandObjects) { CommandArguments = arguments });
        }

        /// <summary>The editor closed: its view is closed and detached, its background logic disposed.</summary>
        internal void Closed(ViewFrame frame)
        {
            m_Open.Remove((IEditorFrame)((IServiceProvider)frame).GetService(typeof(IEditorFrame)));
            frame.View.Close();
            if (frame.View is IDlc dlc)
            {
                dlc.PreDetach();
                dlc.Detach();
            }
            foreach (IDisposable logic in m_BackgroundLogic.OfType<IDisposable>())
            {
                logic.Dispose();
            }
            m_BackgroundLogic.Clear();
            UndoSupport.Clear();
        }

        sealed class EndOfInit : IDisposable
        {
            EditorFrameGroup m_Group;

            public EndOfInit(EditorFrameGroup group) => m_Group = group;

            public void Dispose()
            {
                m_Group?.EndInit();
                m_Group = null;
            }
        }
    }
}

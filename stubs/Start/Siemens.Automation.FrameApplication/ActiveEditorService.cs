// Stands in for the host framework's active editor service (the DLC Siemens.Automation.FrameApplication.ActiveEditorService):
// the editor and view the user works in. The start opens no editor frame, so none is active and none becomes active.
using Siemens.Automation.Basics;
using Start.Entries;

namespace Siemens.Automation.FrameApplication
{
    [DlcServiceId("Siemens.Automation.FrameApplication.ActiveEditorService")]
    public sealed class ActiveEditorService : ServiceDlc, IActiveEditorService
    {
        public IEditorFrame ActiveEditor => null;

        public IEditorFrame DockedEditor => null;

        public IView ActiveView => null;

        public IEditorPageFrame ActiveEditorPage => null;

        public event ActiveViewChangedEventHandler ActiveViewChanged
        {
            add { }
            remove { }
        }
    }
}

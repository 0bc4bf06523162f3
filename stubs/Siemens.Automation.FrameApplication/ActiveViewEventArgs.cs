// Stand-in for the host framework: Siemens.Automation.FrameApplication class ActiveViewEventArgs, the arguments of the
// active editor service's ActiveViewChanged event (the view that became active, or null).
namespace Siemens.Automation.FrameApplication
{
    public class ActiveViewEventArgs : System.EventArgs
    {
        public ActiveViewEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; }
    }
}

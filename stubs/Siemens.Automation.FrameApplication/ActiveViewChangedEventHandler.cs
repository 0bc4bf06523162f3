// Stand-in for the host framework: Siemens.Automation.FrameApplication delegate ActiveViewChangedEventHandler, the
// handler of the active view service's event that another view became active.
namespace Siemens.Automation.FrameApplication
{
    public delegate void ActiveViewChangedEventHandler(object sender, ActiveViewEventArgs e);
}

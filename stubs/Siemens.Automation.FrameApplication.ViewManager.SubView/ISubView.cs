// Stand-in for the host framework: a sub view an editor shows inside a view: its control and the
// name of its instance.
namespace Siemens.Automation.FrameApplication.ViewManager.SubView
{
    public interface ISubView
    {
        System.Windows.Forms.Control Control { get; }

        string InstanceName { get; }
    }
}

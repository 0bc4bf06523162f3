// Stand-in for the host framework: a sub view an editor shows inside a view: its control and the
namespace Siemens.Automation.FrameApplication.ViewManager.SubView
{
    // name of its instance.
    public interface ISubView
    {
        System.Windows.Forms.Control Control { get; }

        string InstanceName { get; }
    }
}

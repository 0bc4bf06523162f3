// Stand-in for the host framework: a sub view whose state the view manager keeps under its id.
namespace Siemens.Automation.FrameApplication.ViewManager.SubView
{
    public interface IPersistSubView
    {
        string Id { get; }
    }
}

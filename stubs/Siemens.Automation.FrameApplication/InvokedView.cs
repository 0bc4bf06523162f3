// Stand-in for the host framework: Siemens.Automation.FrameApplication enum InvokedView, how an editor was asked
// to open (argument "InvokedView" of the open command); Navigate: from a navigation to the object.
namespace Siemens.Automation.FrameApplication
{
    public enum InvokedView
    {
        Navigate
    }
}

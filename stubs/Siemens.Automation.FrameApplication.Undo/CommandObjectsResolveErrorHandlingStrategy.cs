// Stand-in for the host framework: Siemens.Automation.FrameApplication.Undo enum
// CommandObjectsResolveErrorHandlingStrategy, how the reopen command of an undo stack treats command objects that
// no longer resolve (Partial: go on with those that do).
namespace Siemens.Automation.FrameApplication.Undo
{
    public enum CommandObjectsResolveErrorHandlingStrategy
    {
        Partial
    }
}

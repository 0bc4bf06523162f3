using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Called when call environment of a breakpoint changes.
    /// </summary>
    /// <param name="id">ID of the block which caused the state change.</param>
    public delegate void CallEnvironmentChangedCallback(ObjectId id);
}

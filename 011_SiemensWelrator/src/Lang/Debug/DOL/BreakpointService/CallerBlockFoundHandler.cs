using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Caller block found handler
    /// </summary>
    /// <param name="block">Block</param>
    /// <param name="nextBreakPointSac">NextBreakPointSac</param>
    /// <param name="statementLength">StatementLength</param>
    /// <param name="triggerAfterAddress">TriggerAfterAddress</param>
    /// <param name="isVisible">IsVisible</param>
    internal delegate void CallerBlockFoundHandler(ICoreObject block, long nextBreakPointSac, int statementLength, bool triggerAfterAddress, bool isVisible);

    /// <summary>
    /// Caller block not found handler
    /// </summary>
    /// <param name="effectiveSize">Effectived size of the target</param>
    /// <param name="support">Support for Browse</param>
    internal delegate void CallerBlockNotFoundHandler(int effectiveSize, bool support);
}

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockHandling.SWObjectsBelongingToS7ControllerTargetData
{
    /// <summary>
    /// The S7 controller target's relation to the software objects (blocks ...) that belong to it, as the
    /// model's queries name it.
    /// </summary>
    public interface IS7ControllerTargetInternalSpecificBlocks
    {
        ICoreObjectCollection SWObjectsBelongingToMe { get; }
    }
}

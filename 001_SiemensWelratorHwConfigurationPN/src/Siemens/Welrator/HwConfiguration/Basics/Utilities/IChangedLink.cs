using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>One link a change of the model added or removed: the object it led to.</summary>
    public interface IChangedLink
    {
        ICoreObject TargetObject { get; }
    }
}

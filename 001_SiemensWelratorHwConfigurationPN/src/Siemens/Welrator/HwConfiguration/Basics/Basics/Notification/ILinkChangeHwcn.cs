using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>A changed link of an object, as a notification of the hardware configuration tells it.</summary>
    public interface ILinkChangeHwcn
    {
        IRelationInfo Relation { get; }
    }
}

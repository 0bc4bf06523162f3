using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>A changed link of an object, as a notification of the hardware configuration tells it.</summary>
    public interface ILinkChangeHwcn
    {
        IRelationInfo Relation { get; }

        /// <summary>The object the link leads to.</summary>
        ICoreObject CoreLinkDestination { get; }

        bool IsAdded { get; }

        bool IsRemoved { get; }
    }
}

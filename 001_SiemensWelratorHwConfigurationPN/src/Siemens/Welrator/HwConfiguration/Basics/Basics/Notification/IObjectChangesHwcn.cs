using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>The changes of one object that a notification of the hardware configuration reports.</summary>
    public interface IObjectChangesHwcn
    {
        bool IsAttributesChanged { get; }

        bool IsLinkChanged { get; }

        ICoreObject GetCoreObject();

        IEnumerable<IAttributeChangeHwcn> GetChangedAttributes();

        IEnumerable<ILinkChangeHwcn> GetChangedLinks();
    }
}

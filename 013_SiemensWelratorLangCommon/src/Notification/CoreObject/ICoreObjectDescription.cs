using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     What changed of a core object: created, deleted, the attributes written and the links changed.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectDescription : IDescriptionWithAttribute<IAttributeNotification>, IDescriptionWithRelation<ILinkChange>
    {
    }
}

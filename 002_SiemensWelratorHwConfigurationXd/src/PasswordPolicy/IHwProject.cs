using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// The hardware configuration's part of a project: the project-wide settings (as attributes)
    /// and the notifications of their changes.
    /// </summary>
    internal interface IHwProject
    {
        IAttributeAccess AttributeAccess { get; }

        IHwProjectNotificationService NotificationService { get; }
    }
}

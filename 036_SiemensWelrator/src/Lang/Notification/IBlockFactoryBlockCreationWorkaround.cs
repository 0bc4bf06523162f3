using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Notification;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.Common.Base;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;

namespace Siemens.Welrator.Lang.Notification
{
    using Siemens.Welrator.Lang.Common.Notification;

    /// <summary>
    /// Kept internal so that only this assembly can suspend block notifications.
    /// </summary>
    interface IBlockFactoryBlockCreationWorkaround
    {
        /// <summary>
        /// Suspends the property change notifications, e.g. while a code block is being created.
        /// </summary>
        /// <returns> A disposable for restarting the suppressing of property change notifications </returns>
        ISuspendedNotification SuspendNotification();
    }
}

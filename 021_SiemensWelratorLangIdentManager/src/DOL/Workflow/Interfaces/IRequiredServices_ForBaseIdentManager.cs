using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Automation.Basics;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces
{
    /// <summary>
    /// Services that must be supplied from outside before a base ident manager can work: context,
    /// tag and alarm subsystems, and the working context.
    /// </summary>
    internal interface IRequiredServices_ForBaseIdentManager
    {
        /// <summary>
        /// Gets the internal context.
        /// </summary>
        IIdentManagerContextInternal InternalContext { get; }

        /// <summary>
        /// Gets the tag subsystem.
        /// </summary>
        IIMTagServiceSubsystem TagSubsystem { get; }

        /// <summary>
        /// Gets the alarm subsystem.
        /// </summary>
        IIdentManagerAlarmService AlarmSubsystem { get; }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        IWorkingContext WorkingContext { get; }
    }
}

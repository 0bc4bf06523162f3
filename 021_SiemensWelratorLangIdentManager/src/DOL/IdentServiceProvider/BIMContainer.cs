/*
 * Holds four non-null services behind IRequiredServices_ForBaseIdentManager: an internal ident
 * manager context, a tag subsystem, an alarm service and the working context. Nothing is loaded
 * lazily; everything comes in through the constructor.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    internal sealed class BIMContainer : IRequiredServices_ForBaseIdentManager
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="internalContext">Context.</param>
        /// <param name="tagSubsystem">Tag subsystem.</param>
        /// <param name="alarmSubsystem">Alarm subsystem.</param>
        /// <param name="workingContext">Working context.</param>
        public BIMContainer(IIdentManagerContextInternal internalContext, IIMTagServiceSubsystem tagSubsystem, IIdentManagerAlarmService alarmSubsystem, IWorkingContext workingContext)
        {
            // All four arguments are checked before any is stored, so a constructed container
            // never returns null from its properties. The exception names the first null argument
            // in parameter order.
            if (internalContext == null)
                throw new ArgumentNullException("internalContext");
            if (tagSubsystem == null)
                throw new ArgumentNullException("tagSubsystem");
            if (alarmSubsystem == null)
                throw new ArgumentNullException("alarmSubsystem");
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            InternalContext = internalContext;
            TagSubsystem = tagSubsystem;
            AlarmSubsystem = alarmSubsystem;
            WorkingContext = workingContext;
        }

        /// <summary>
        /// Private setters are written only by the constructor, so each reference stays as
        /// validated.
        /// </summary>
        public IIdentManagerContextInternal InternalContext { get; private set; }
        public IIMTagServiceSubsystem TagSubsystem { get; private set; }
        public IIdentManagerAlarmService AlarmSubsystem { get; private set; }
        public IWorkingContext WorkingContext { get; private set; }
    }
}

/*
 * Reports whether the user canceled the compile and starts named progress phases. Each phase takes
 * an optional overall work amount defaulting to 0, is disposable, and updates a step name.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Make.TIA.Notification.Progress;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress
{
    internal interface IProgress
    {
        bool UserCanceledCompile { get; }

        IProgressPhase NextPhase(string phaseName, int overallWork = 0);
    }

    internal interface IProgressPhase : IDisposable
    {
        void UpdateProgress(string stepName);
    }
}

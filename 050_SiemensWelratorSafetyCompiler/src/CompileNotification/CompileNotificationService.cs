/*
 * Turns compiler notifications into CompileStarted and CompileFinished events, each carrying the
 * affected F-CPU. Started is raised when the standard compile begins, and Finished is raised when
 * the safety compile ends. NotifyBeforeSafetyCompile and NotifyAfterCompile do nothing.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.CompileNotification
{
    internal class CompileNotificationService : AbstractDlc, ICompileNotificationService, ICompileNotificationTrigger, Interface.Compiler.IFCompileNotifications, Interface.Compiler.IStandardCompileNotification
    {
        private CompileNotificationService()
        {
        }

        public event EventHandler<FailsafeCompileEventArgs> CompileStarted;
        public event EventHandler<FailsafeCompileEventArgs> CompileFinished;

        public void OnCompileStarted(IFCpu fCpu)
        {
            // The null-conditional invoke makes raising an event with no subscribers a no-op, as
            // does the same call in OnCompileFinished.
            CompileStarted?.Invoke(this, new FailsafeCompileEventArgs(fCpu));
        }

        public void OnCompileFinished(IFCpu fCpu)
        {
            CompileFinished?.Invoke(this, new FailsafeCompileEventArgs(fCpu));
        }

        public void NotifyBeforeSafetyCompile(IFCpu fCpu)
        {
        }

        public void NotifyAfterSafetyCompile(IFCpu fCpu)
        {
            OnCompileFinished(fCpu);
        }

        public void NotifyBeforeCompile(IFCpu fCpu)
        {
            OnCompileStarted(fCpu);
        }

        public void NotifyAfterCompile(IFCpu fCpu)
        {
        }

    }

}

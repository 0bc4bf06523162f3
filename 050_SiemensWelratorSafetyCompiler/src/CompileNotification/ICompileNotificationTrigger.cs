/*
 * Declares paired callbacks for when compiling an F-CPU starts and when it finishes.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.CompileNotification
{
    internal interface ICompileNotificationTrigger
    {
        void OnCompileStarted(IFCpu fCpu);
        void OnCompileFinished(IFCpu fCpu);
    }
}

using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler;
/// <summary>
/// Notifications for the standard (non-safety) compile run, paired per CPU like
/// IFCompileNotifications.
/// </summary>
public interface IStandardCompileNotification
{
    /// <summary>
    /// notifies all observers of a standard compile run that the compilation for the cpu has started.
    /// </summary>
    void NotifyBeforeCompile(IFCpu fCpu);
    /// <summary>
    /// notifies all observers of a standard compile run that the compilation for the cpu has ended.
    /// </summary>
    void NotifyAfterCompile(IFCpu fCpu);
}

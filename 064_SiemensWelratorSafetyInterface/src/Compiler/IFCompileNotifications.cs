using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler;

/// <summary>
/// Safety-compile counterpart to IStandardCompileNotification; observers expect the before call to
/// precede the after call for the same CPU.
/// </summary>
internal interface IFCompileNotifications
{
    /// <summary>
    /// notifies all observers of a compile run that the compilation for the cpu has started.
    /// </summary>
    /// <param name="fCpu"></param>
    void NotifyBeforeSafetyCompile(IFCpu fCpu);

    /// <summary>
    /// notifies all observers of a compile run that the compilation for the cpu has ended.
    /// </summary>
    /// <param name="fCpu"></param>
    void NotifyAfterSafetyCompile(IFCpu fCpu);
}

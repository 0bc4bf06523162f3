namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
    using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// Makes the runner of one make of a software target, with the logger and compile scope of that make.
    /// </summary>
    public interface IMakeRunnerFactory
    {
        IMakeRunner Create(ISwTarget target, ILoggerProvider loggerProvider, ICompileScope compileScope);
    }
}

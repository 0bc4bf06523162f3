/*
 * Declares four make operations on a software target. Build, Rebuild, UpdateMakeModel and
 * PropagateMakeLevel each take the target, a logger provider for the make's messages and the
 * compile scope of the selection, and each returns a bool.
 */
namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
    using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// The make system, as its users call it.
    /// </summary>
    public interface IMakeSystem
    {
        bool Build(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope);

        bool Rebuild(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope);

        bool UpdateMakeModel(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope);

        bool PropagateMakeLevel(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope);
    }
}

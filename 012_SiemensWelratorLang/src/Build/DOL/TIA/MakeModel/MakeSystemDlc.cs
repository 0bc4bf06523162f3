/*
 * Exposes IMakeSystem as a DLC proxy. Each Build, Rebuild, UpdateMakeModel and PropagateMakeLevel
 * call is passed unchanged, with its target, logger provider and compile scope, to Implementation,
 * and its bool result is returned. CreateImplementation obtains the make system from a
 * BuildSystemServiceBootstrap over WorkingContext. CreateFullyConfiguredMakeRunner does not go
 * through Implementation; it builds its own bootstrap to get a compile make runner factory.
 */
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.MakeModel
{
    internal class MakeSystemDlc : ProxyDlcBase<IMakeSystem>, IMakeSystem
    {
        protected override IMakeSystem CreateImplementation()
        {
            var bootstrap = new BuildSystemServiceBootstrap(WorkingContext);
            return bootstrap.CreateMakeSystem();
        }

        public bool Build(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
        {
            return Implementation.Build(target, makeLoggerProvider, selectionCompileScope);
        }

        public bool Rebuild(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
        {
            return Implementation.Rebuild(target, makeLoggerProvider, selectionCompileScope);
        }

        public bool UpdateMakeModel(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
        {
            return Implementation.UpdateMakeModel(target, makeLoggerProvider, selectionCompileScope);
        }

        public bool PropagateMakeLevel(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
        {
            return Implementation.PropagateMakeLevel(target, makeLoggerProvider, selectionCompileScope);
        }

        /// <summary>
        /// Builds a new bootstrap on each call. Each runner comes from the compile make runner
        /// factory that this bootstrap hands out, bound to the given target, logger provider and
        /// compile scope.
        /// </summary>
        internal IMakeRunner CreateFullyConfiguredMakeRunner(ISwTarget target, ILoggerProvider loggerProvider, ICompileScope compileScope)
        {
            var bootstrap = new BuildSystemServiceBootstrap(WorkingContext);
            var makeRunner = bootstrap.GetMakeRunnerFactoryForCompile().Create(target, loggerProvider, compileScope);
            return makeRunner;
        }
    }
}

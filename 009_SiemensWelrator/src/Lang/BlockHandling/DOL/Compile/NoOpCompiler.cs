using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// No-Op compiler for use cases that do not need the access plan compile workflow.
    /// </summary>
    internal class NoOpCompiler : IEntityInterfaceCompiler, IEntityEnvironmentRestorer, IEntityBodyPreparer, IEntityForegroundCompiler, ICompileResultSynchronizer
    {
        /// <summary>
        /// One stateless instance serves all the interface roles below, so each factory method
        /// hands out the same object.
        /// </summary>
        private static readonly NoOpCompiler s_NoOpCompiler = new NoOpCompiler();

        private NoOpCompiler()
        {
        }

        /// <summary>
        /// Creates the interface compiler.
        /// </summary>
        /// <returns></returns>
        public static IEntityInterfaceCompiler CreateInterfaceCompiler()
        {
            return s_NoOpCompiler;
        }

        /// <summary>
        /// Creates the entity environment restorer.
        /// </summary>
        /// <returns></returns>
        public static IEntityEnvironmentRestorer CreateEntityEnvironmentRestorer()
        {
            return s_NoOpCompiler;
        }

        /// <summary>
        /// Creates the entity body preparer.
        /// </summary>
        /// <returns></returns>
        public static IEntityBodyPreparer CreateEntityBodyPreparer()
        {
            return s_NoOpCompiler;
        }

        /// <summary>
        /// Creates the entity foreground compiler.
        /// </summary>
        /// <returns></returns>
        public static IEntityForegroundCompiler CreateEntityForegroundCompiler()
        {
            return s_NoOpCompiler;
        }

        /// <summary>
        /// Creates the entity compiler.
        /// </summary>
        /// <returns></returns>
        public static IEntityCompiler CreateEntityCompiler(ICompileEntity compileEntity)
        {
            // Unlike the other factories, this one allocates per call because the result carries
            // the entity's name; a null name throws in the constructor.
            return new NoOpEntityCompiler(compileEntity.FullyQualifiedName);
        }

        /// <summary>
        /// Creates the compile result synchronizer.
        /// </summary>
        /// <returns></returns>
        public static ICompileResultSynchronizer CreateCompileResultSynchronizer()
        {
            return s_NoOpCompiler;
        }

        #region IEntityInterfaceCompiler Members

        /// <summary>
        /// Reports success without compiling so the build workflow treats the entity as done.
        /// </summary>
        public bool Compile(bool executeCheckAndAdapt, ICompileLogger compileLogger, bool rebuildAll, bool resetExtensionMemory)
        {
            return true;
        }

        #endregion

        #region IEntityEnvironmentRestorer Members

        public void Restore(ICompileEntity compileEntity, ICompileLogger compileLogger)
        {
        }

        #endregion

        #region IEntityBodyPreparer Members

        /// <summary>
        /// Always reports that preparation succeeded, regardless of deepCheckNeeded.
        /// </summary>
        public bool Prepare(ICompileEntity compileEntity, bool deepCheckNeeded)
        {
            return true;
        }

        #endregion

        #region  IEntityForegroundCompiler Members

        public bool Compile(IIECPLObject block, bool rebuildAll)
        {
            return true;
        }

        #endregion

        #region ICompileResultSynchronizer Members

        public void Synchronize()
        {
        }

        #endregion
    }

    /// <summary>
    /// No-Op implementation of the IEntityCompiler interface.
    /// </summary>
    internal class NoOpEntityCompiler : IEntityCompiler
    {
        private readonly string m_Entity;

        public NoOpEntityCompiler(string entity)
        {
            // The name is required because it is reported back as the compiled entity in the
            // result.
            m_Entity = entity ?? throw new System.ArgumentNullException(nameof(entity));
        }

        /// <summary>
        /// Compiles the entity.
        /// </summary>
        /// <returns></returns>
        public CompileResult Compile()
        {
            // Always successful, so entities routed here never produce compile errors.
            return new CompileResult { CompiledEntity = m_Entity, CompileSuccessful = true };
        }
    }
}

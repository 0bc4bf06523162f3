/*
 * Hosts a data-block compiler factory and forwards every compiler plug-in request to it unchanged.
 * Attach creates the inner factory through BlockCompilerFactoryBootstrap, so Attach must run
 * before any other member is called. Before that, each forwarded call throws
 * NullReferenceException on the null field. No argument is checked here, and all validation,
 * including null entities, is left to the factory the bootstrap returns.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DI;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// DLC hosting DataBlockCompilerFactory.
    /// </summary>
    internal class DataBlockCompilerFactoryDlc : DlcBase, ICompilerPlugIn
    {
        #region Fields

        /// <summary>
        /// Holds the one inner factory every method delegates to. It stays null until Attach
        /// assigns it.
        /// </summary>
        private ICompilerPlugIn m_DataBlockCompilerFactory;

        #endregion

        #region DLC implementation

        protected override void Attach()
        {
            // The base attach logic runs before the inner factory is created.
            base.Attach();
            m_DataBlockCompilerFactory = BlockCompilerFactoryBootstrap.CreateDataBlockCompilerFactory();
        }

        #endregion

        #region ICompilerPlugIn implementation

        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
        {
            // The entity passes through unchecked, so what a null or wrong entity causes depends
            // on the inner factory.
            return m_DataBlockCompilerFactory.CreateInterfaceCompiler(compileEntity);
        }

        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
        {
            return m_DataBlockCompilerFactory.CreateCodeCompiler(compileEntity, compileSession);
        }

        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity, CompileResult compileResult)
        {
            return m_DataBlockCompilerFactory.CreateResultSynchronizer(logger, compileEntity, compileResult);
        }

        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            return m_DataBlockCompilerFactory.GetEntityCompileWorkflow(compileEntity);
        }

        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
        {
            return m_DataBlockCompilerFactory.CreateEnvironmentRestorer(compileEntity);
        }

        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            return m_DataBlockCompilerFactory.CreateBodyPreparer(compileEntity);
        }

        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            return m_DataBlockCompilerFactory.CreateForegroundCompiler(compileEntity);
        }

        #endregion
    }
}

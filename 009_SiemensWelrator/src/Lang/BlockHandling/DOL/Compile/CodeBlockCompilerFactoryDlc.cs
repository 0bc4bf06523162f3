using System;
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
    /// DLC hosting CodeBlockCompilerFactory.
    /// </summary>
    internal class CodeBlockCompilerFactoryDlc : DlcBase, ICompilerPlugIn
    {
        #region Fields

        /// <summary>
        /// Holds the single inner factory that every interface method delegates to. It is set only
        /// in Attach and stays null until then.
        /// </summary>
        private ICompilerPlugIn m_CodeBlockCompilerFactory;

        #endregion

        #region DLC implementation

        protected override void Attach()
        {
            // The base attach logic runs first, and only then is the inner factory created.
            base.Attach();
            m_CodeBlockCompilerFactory = BlockCompilerFactoryBootstrap.CreateCodeBlockCompilerFactory();
        }

        #endregion

        #region ICompilerPlugIn implementation

        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
        {
            // A null entity fails here with ArgumentNullException before it reaches the inner
            // factory. The same guard is repeated in CreateInterfaceCompiler and
            // GetEntityCompileWorkflow.
            if (compileEntity == null) throw new ArgumentNullException(nameof(compileEntity));
            return m_CodeBlockCompilerFactory.CreateCodeCompiler(compileEntity, compileSession);
        }

        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
        {
            if (compileEntity == null) throw new ArgumentNullException(nameof(compileEntity));
            return m_CodeBlockCompilerFactory.CreateInterfaceCompiler(compileEntity);
        }

        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity, CompileResult compileResult)
        {
            // The logger, entity and result pass through unchecked, so argument validation for
            // result synchronizers is left entirely to the inner factory.
            return m_CodeBlockCompilerFactory.CreateResultSynchronizer(logger, compileEntity, compileResult);
        }

        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            if (compileEntity == null) throw new ArgumentNullException(nameof(compileEntity));
            return m_CodeBlockCompilerFactory.GetEntityCompileWorkflow(compileEntity);
        }

        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
        {
            return m_CodeBlockCompilerFactory.CreateEnvironmentRestorer(compileEntity);
        }

        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            return m_CodeBlockCompilerFactory.CreateBodyPreparer(compileEntity);
        }

        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            return m_CodeBlockCompilerFactory.CreateForegroundCompiler(compileEntity);
        }

        #endregion
    }
}

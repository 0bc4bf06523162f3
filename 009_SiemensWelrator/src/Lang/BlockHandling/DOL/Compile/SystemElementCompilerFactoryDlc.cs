/*
 * Plugs the system element compiler into the DLC lifecycle: Attach creates the inner plug-in
 * through BlockCompilerFactoryBootstrap, and each ICompilerPlugIn method forwards to it without
 * changing the result. Attach must run before any of these methods, because the field stays null
 * until then.
 */
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DI;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    internal class SystemElementCompilerFactoryDlc : DlcBase, ICompilerPlugIn
    {
        /// <summary>
        /// Holds the inner plug-in that produces every compiler, restorer, synchronizer and
        /// workflow returned here; it is assigned only in Attach.
        /// </summary>
        private ICompilerPlugIn m_SystemElementCompilerFactory;

        protected override void Attach()
        {
            base.Attach();
            m_SystemElementCompilerFactory = BlockCompilerFactoryBootstrap.CreateSystemElementCompilerFactory();
        }

        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession) 
        {
            // Only three of the seven methods reject a null entity here; the other four pass their
            // arguments straight through and leave checking to the inner plug-in.
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return m_SystemElementCompilerFactory.CreateCodeCompiler(compileEntity, compileSession);
        }

        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity) 
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return m_SystemElementCompilerFactory.CreateInterfaceCompiler(compileEntity);
        }

        /// <summary>
        /// There is no null check here: the logger, entity and result go unchanged to the inner
        /// plug-in, which decides how to treat a null entity.
        /// </summary>
        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity, CompileResult compileResult) 
        {
            return m_SystemElementCompilerFactory.CreateResultSynchronizer(logger, compileEntity, compileResult);
        }

        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity) 
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return m_SystemElementCompilerFactory.GetEntityCompileWorkflow(compileEntity);
        }

        /// <summary>
        /// The restorer, the body preparer and the foreground compiler are likewise forwarded
        /// without checks, so their argument rules are those of the inner plug-in.
        /// </summary>
        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity) 
        {
            return m_SystemElementCompilerFactory.CreateEnvironmentRestorer(compileEntity);
        }

        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            return m_SystemElementCompilerFactory.CreateBodyPreparer(compileEntity);
        }

        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            return m_SystemElementCompilerFactory.CreateForegroundCompiler(compileEntity);
        }
    }
}

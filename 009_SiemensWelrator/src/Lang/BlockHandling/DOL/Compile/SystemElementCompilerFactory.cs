using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// System element compiler.
    /// </summary>
    internal class SystemElementCompilerFactory : ICompilerPlugIn
    {
        #region ICompilerPlugIn Members

        /// <summary>
        /// Factory method for creating the interface compiler and other important services needed in the interface build phase.
        /// </summary>
        /// <returns>IEntityInterfaceCompiler</returns>
        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
        {
            // Null is rejected even though the returned compiler never uses the entity, keeping
            // argument checking consistent across the plug-in.
            if(compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return NoOpCompiler.CreateInterfaceCompiler();
        }

        /// <summary>
        /// Factory method for creating the code compiler and other important services needed in the code build phase.
        /// </summary>
        /// <param name="compileEntity">The compile entity for which to create the compile services.</param>
        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            // The entity is passed on here because the code compiler records its fully qualified
            // name.
            return NoOpCompiler.CreateEntityCompiler(compileEntity);
        }

        /// <summary>
        /// Creates a result synchronizer.
        /// </summary>
        /// <param name="logger">Logger for the make session.</param>
        /// <param name="compileEntity">Compile entity that will be synchronized.</param>
        /// <param name="compileResult">Result to synchronize.</param>
        /// <returns></returns>
        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity, CompileResult compileResult)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            // The logger and result are ignored; synchronizing does nothing.
            return NoOpCompiler.CreateCompileResultSynchronizer();
        }

        /// <summary>
        /// Gets the type of entity compile workflow to execute.
        /// </summary>
        /// <param name="compileEntity"></param>
        /// <returns></returns>
        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            // System elements use only the foreground workflow, whose no-op compiler always
            // succeeds.
            return EntityCompileWorkflow.ForegroundCompileOnly;
        }
        #endregion

        #region ICompilerPlugInOpMode5
        /// <summary>
        /// Factory method for creating the body preparer and other important services needed in the code build phase.
        /// </summary>
        /// <param name="compileEntity">Compile entity preferably with a code block.</param>
        /// <returns>The new body preparer.</returns>
        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return NoOpCompiler.CreateEntityBodyPreparer();
        }

        /// <summary>
        /// Factory method for creating the compile environment restorer and other important services needed in the code build phase.
        /// </summary>
        /// <param name="compileEntity">The compile entity.</param>
        /// <returns>IEntityEnvironmentRestorer</returns>
        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return NoOpCompiler.CreateEntityEnvironmentRestorer();
        }

        /// <summary>
        /// Factory method for creating the foreground compiler and other important services needed in the code build phase.
        /// </summary>
        /// <param name="compileEntity">The compile entity.</param>
        /// <returns>IEntityForegroundCompiler</returns>
        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            return NoOpCompiler.CreateEntityForegroundCompiler();
        }
        #endregion
    }
}

using System;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    /// <summary>
    /// Environment Restorer for restoring TIA entities.
    /// </summary>
    internal class EntityBasedEnvironmentRestorer: IEnvironmentRestorer
    {
        private readonly ICompilationServiceFactory m_CompilationServiceFactory;

        internal EntityBasedEnvironmentRestorer(ICompilationServiceFactory compilationServiceFactory)
        {
            // The factory is required, because every Restore call depends on it.
            m_CompilationServiceFactory = compilationServiceFactory ?? throw new ArgumentNullException(nameof(compilationServiceFactory));
        }

        /// <summary>
        /// Restores the entities and downloads it to target.
        /// </summary>
        /// <param name="blockInfo">The block to be downloaded which is being handled.</param>
        /// <param name="compileLogger">The compile logger to be used</param>
        public void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException(nameof(blockInfo));
            }
            if (compileLogger == null)
            {
                throw new ArgumentNullException(nameof(compileLogger));
            }
            var compileEntity = blockInfo.CompileEntity;
            // The factory picks the restorer for each compile entity, so the actual restore
            // behaviour depends on the entity.
            IEntityEnvironmentRestorer entityEnvironmentRestorer = m_CompilationServiceFactory.CreateEntityEnvironmentRestorer(compileEntity);
            entityEnvironmentRestorer.Restore(compileEntity, compileLogger);
        }
    }
}

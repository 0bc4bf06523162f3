/*
 * Exposes an entity compiler factory as a DLC service: Attach builds the real factory from the
 * working context, and every CreateEntityCompiler call is forwarded to it.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
    class EntityCompilerFactoryDlc : DlcBase, IEntityCompilerFactory
    {
        private IEntityCompilerFactory m_EntityCompilerFactory;

        protected override void Attach()
        {
            base.Attach();
            m_EntityCompilerFactory = new EntityCompilerFactoryBootstrap().CreateEntityCompilerFactory(WorkingContext);
        }

        /// <summary>
        /// Precondition: Attach must have run, because before that the field is null and this call
        /// throws NullReferenceException.
        /// </summary>
        public ICompilerHandle CreateEntityCompiler(ICompileEntity entity, ICompileSession compileSession)
        {
            return m_EntityCompilerFactory.CreateEntityCompiler(entity, compileSession);
        }
    }
}

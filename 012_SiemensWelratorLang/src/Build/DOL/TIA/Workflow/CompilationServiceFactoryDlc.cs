/*
 * Builds one inner compilation service factory from the compiler plug-ins found through the DLC
 * manager and forwards every ICompilationServiceFactory call to it unchanged. Attach runs the base
 * attach, then collects each plug-in into a dictionary keyed by the first keyword of its meta info
 * and hands that dictionary to CompilationServiceFactory. The forwarding methods all read the
 * field set in Attach, so they need Attach to have run first.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
    using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
    using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// A compilationServiceFactoryDlc.
    /// </summary>
    internal class CompilationServiceFactoryDlc : DlcBase, ICompilationServiceFactory
    {
        /// <summary>
        /// Assigned only in Attach; every public member delegates to this inner factory.
        /// </summary>
        private ICompilationServiceFactory m_CompilationServiceFactory;

        /// <inheritdoc/>
        protected override void Attach()
        {
            base.Attach();
            // Each attach builds a new inner factory, so the plug-in set is loaded again rather
            // than reused.
            this.m_CompilationServiceFactory = this.CreateEntityCompilerFactory();
        }

        /// <inheritdoc/>
        public Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompilerHandle CreateEntityCompiler(Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity entity, Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileSession compileSession)
        {
            // This member and the five after it pass their arguments straight to the inner factory
            // and return its result as is.
            return this.m_CompilationServiceFactory.CreateEntityCompiler(entity, compileSession);
        }

        /// <inheritdoc/>
        public Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler.IEntityCompileWorkflow GetEntityCompileWorkflow(Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity compileEntity)
        {
            return this.m_CompilationServiceFactory.GetEntityCompileWorkflow(compileEntity);
        }

        /// <inheritdoc />
        public Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityEnvironmentRestorer CreateEntityEnvironmentRestorer(Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity entity)
        {
            return this.m_CompilationServiceFactory.CreateEntityEnvironmentRestorer(entity);
        }

        /// <inheritdoc />
        public Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityBodyPreparer CreateEntityBodyPreparer(Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity compileEntity)
        {
            return this.m_CompilationServiceFactory.CreateEntityBodyPreparer(compileEntity);
        }

        /// <inheritdoc />
        public Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityForegroundCompiler CreateEntityForegroundCompiler(Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity compileEntity)
        {
            return this.m_CompilationServiceFactory.CreateEntityForegroundCompiler(compileEntity);
        }

        /// <inheritdoc />
        public Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityInterfaceCompiler CreateEntityInterfaceCompiler(Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity entity)
        {
            return this.m_CompilationServiceFactory.CreateEntityInterfaceCompiler(entity);
        }

        private Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner.ICompilationServiceFactory CreateEntityCompilerFactory()
        {
            var concreteEntityCompilerFactories = this.LoadConcreteCompilerFactories();

            // The inner factory receives the keyword-to-plug-in map and has no other source of
            // plug-ins here.
            return new Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile.CompilationServiceFactory(concreteEntityCompilerFactories);
        }

        private IDictionary<string, ICompilerPlugIn> LoadConcreteCompilerFactories()
        {
            var concreteCompilerFactories = new Dictionary<string, ICompilerPlugIn>();
            // Restricts the search to DLCs that declare the full type name of ICompilerPlugIn as
            // an interface.
            var loadFilter = new DlcLoadFilter
            {
                InterfaceIds = (new List<string> { typeof(ICompilerPlugIn).FullName })
            };

            var metaInfos = this.WorkingContext.DlcManager.FindDlcMetaInfos(loadFilter);

            foreach (var metaInfo in metaInfos)
            {
                // The first keyword is the dictionary key; First throws InvalidOperationException
                // for a meta info with no keywords.
                var dlcKey = metaInfo.KeywordsEnumerable.First();

                // The as-cast gives null when the loaded object is not an ICompilerPlugIn, and
                // that null is still stored under the key.
                var entityCompilerFactory = this.WorkingContext.DlcManager.Load(metaInfo.ServiceId) as ICompilerPlugIn;

                // Dictionary.Add throws ArgumentException on a repeated key, so two plug-ins with
                // the same first keyword stop the whole load.
                concreteCompilerFactories.Add(dlcKey, entityCompilerFactory);
            }

            return concreteCompilerFactories;
        }
    }
}

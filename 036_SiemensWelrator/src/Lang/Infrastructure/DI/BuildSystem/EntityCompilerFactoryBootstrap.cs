namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
    using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;

    /// <summary>
    /// Puts together the entity compiler factory of the build system: the compilers come from the compilation service
    /// of the working context, which keeps the compiler plug-ins by the entity type they compile.
    /// </summary>
    public class EntityCompilerFactoryBootstrap
    {
        public IEntityCompilerFactory CreateEntityCompilerFactory(IWorkingContext workingContext)
        {
            return new EntityCompilerFactory(workingContext ?? throw new ArgumentNullException(nameof(workingContext)));
        }

        private sealed class EntityCompilerFactory : IEntityCompilerFactory
        {
            private readonly IWorkingContext m_WorkingContext;
            private ICompilationServiceFactory m_CompilationServiceFactory;

            public EntityCompilerFactory(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext;
            }

            public ICompilerHandle CreateEntityCompiler(ICompileEntity entity, ICompileSession compileSession)
            {
                // Looked up when first needed: the service's plug-ins are attached after the factory.
                if (m_CompilationServiceFactory == null)
                {
                    m_CompilationServiceFactory = m_WorkingContext.DlcResolver.Get<ICompilationServiceFactory>();
                }
                return m_CompilationServiceFactory.CreateEntityCompiler(entity, compileSession);
            }
        }
    }
}

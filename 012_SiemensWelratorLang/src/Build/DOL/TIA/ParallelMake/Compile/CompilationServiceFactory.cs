/*
 * Routes each compile entity to the compiler plug-in registered for its entity type and lets that
 * plug-in create the compile services for it. Every public method, and the explicit
 * CreateEntityCompiler, first resolves the plug-in through GetCompilerPlugIn and then delegates a
 * single create call to it. CreateEntityCompiler also wraps the result in a CompilerHandle. The
 * handle keeps the plug-in and the entity, so the result synchronizer is later created by the same
 * plug-in that made the compiler.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile
{
    public class CompilationServiceFactory : ICompilationServiceFactory
    {
        /// <summary>
        /// Keyed by entity type string. Lookups use whatever comparer the supplied dictionary was
        /// built with, and the dictionary is held as given, not copied.
        /// </summary>
        private readonly IDictionary<string, ICompilerPlugIn> m_ConcreteCompileFactories;

        public CompilationServiceFactory(IDictionary<string, ICompilerPlugIn> concreteCompileFactories)
        {
            m_ConcreteCompileFactories = concreteCompileFactories ?? throw new ArgumentNullException(nameof(concreteCompileFactories));
        }

        /// <summary>
        /// Only reachable through ICompilationServiceFactory, because it is an explicit
        /// implementation.
        /// </summary>
        ICompilerHandle ICompilationServiceFactory.CreateEntityCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
        {
            var compilerPlugIn = GetCompilerPlugIn(compileEntity);
            var entityCompiler = compilerPlugIn.CreateCodeCompiler(compileEntity, compileSession);

            return new CompilerHandle(compilerPlugIn, entityCompiler, compileEntity);
        }

        public IEntityInterfaceCompiler CreateEntityInterfaceCompiler(ICompileEntity compileEntity)
        {
            var compilerPlugIn = GetCompilerPlugIn(compileEntity);
            return compilerPlugIn.CreateInterfaceCompiler(compileEntity);
        }

        public Build.DOLInternal.EntityCompiler.IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            var compilerPlugIn = GetCompilerPlugIn(compileEntity);
            return compilerPlugIn.GetEntityCompileWorkflow(compileEntity);
        }

        public IEntityEnvironmentRestorer CreateEntityEnvironmentRestorer(ICompileEntity compileEntity)
        {
            var compilerPlugIn = GetCompilerPlugIn(compileEntity);
            return compilerPlugIn.CreateEnvironmentRestorer(compileEntity);
        }

        public IEntityBodyPreparer CreateEntityBodyPreparer(ICompileEntity compileEntity)
        {
            var compilerPlugIn = GetCompilerPlugIn(compileEntity);
            return compilerPlugIn.CreateBodyPreparer(compileEntity);
        }

        public IEntityForegroundCompiler CreateEntityForegroundCompiler(ICompileEntity compileEntity)
        {
            var compilerPlugIn = GetCompilerPlugIn(compileEntity);
            return compilerPlugIn.CreateForegroundCompiler(compileEntity);
        }

        /// <summary>
        /// The plug-in is looked up anew on each call, and nothing is cached. Throws
        /// ArgumentNullException for a null entity or a null EntityType, reported with parameter
        /// name EntityType. Throws NotSupportedException for a type with no registered plug-in, for
        /// example an entity of type "X" when only "Y" is registered.
        /// </summary>
        private ICompilerPlugIn GetCompilerPlugIn(ICompileEntity compileEntity)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException(nameof(compileEntity));
            }

            if (compileEntity.EntityType == null)
            {
                throw new ArgumentNullException(nameof(compileEntity.EntityType));
            }

            if (m_ConcreteCompileFactories.TryGetValue(compileEntity.EntityType, out var compilerPlugIn))
            {
                return compilerPlugIn;
            }

            throw new NotSupportedException($"No CompilationServiceFactory exists for entity type '{compileEntity.EntityType}'");
        }

        /// <summary>
        /// Pairs a created entity compiler with the plug-in and entity it came from. All three are
        /// required, so a plug-in that returns a null compiler makes CreateEntityCompiler throw
        /// ArgumentNullException.
        /// </summary>
        private class CompilerHandle : ICompilerHandle
        {
            private readonly ICompilerPlugIn m_CompilerFactory;
            private readonly IEntityCompiler m_EntityCompiler;
            private readonly ICompileEntity m_CompileEntity;

            internal CompilerHandle(ICompilerPlugIn compilerFactory, IEntityCompiler entityCompiler, ICompileEntity compileEntity)
            {
                m_CompilerFactory = compilerFactory ?? throw new ArgumentNullException(nameof(compilerFactory));
                m_EntityCompiler = entityCompiler ?? throw new ArgumentNullException(nameof(entityCompiler));
                m_CompileEntity = compileEntity ?? throw new ArgumentNullException(nameof(compileEntity));
            }

            IEntityCompiler ICompilerHandle.Compiler
            {
                get { return m_EntityCompiler; }
            }

            /// <summary>
            /// Passes the stored entity along with the logger and result, so callers only need the
            /// handle.
            /// </summary>
            ICompileResultSynchronizer ICompilerHandle.CreateSynchronizer(Build.DOLInternal.MakeWorkflow.Logging.ICompileLogger logger, CompileResult compileResult)
            {
                return m_CompilerFactory.CreateResultSynchronizer(logger, m_CompileEntity, compileResult);
            }
        }
    }
}

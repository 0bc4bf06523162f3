/*
 * Builds net serializers from one dependency object. NetSerializerFactoryDependeny wraps one
 * provider delegate per collaborator, calls each provider on first access and caches a non-null
 * result. NetSerializerFactory reads from it in its constructor to build an error logger and then
 * a syntax-check-and-parser container that every serializer it returns shares. Each Get call makes
 * a new NetSerializerStrategyFactory and gives the new NetSerializer a delegate that makes current
 * or legacy strategy objects.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.FactoryImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.CheckInterfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Factory
{
    internal class NetSerializerFactory
    {
        /// <summary>
        /// All collaborators are read through this object; because it caches each resolved value,
        /// repeated reads of CompileUnit or IdentManager return the same instance.
        /// </summary>
        private readonly IFLDNetSerializerFactoryDependeny m_Dependency;
        private ICompileUnit CompileUnit => m_Dependency.CompileUnit;
        private IIdentManager IdentManager => m_Dependency.IdentManager;

        /// <summary>
        /// Built once in the constructor and passed to every NetSerializer this factory returns, so
        /// all of them share one container and one error logger.
        /// </summary>
        private IFLDNetSyntaxCheckAndParserContainer m_SyntaxCheckAndParserContainer;
        private IErrorLogger m_ErrorLogger;

        public NetSerializerFactory(IFLDNetSerializerFactoryDependeny dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            // The assignment must come before both Init calls, since they read collaborators
            // through m_Dependency.
            m_Dependency = dependency;
            // The logger is created first because the container receives it; with the calls
            // swapped, the container would get a null logger. Both steps resolve dependency
            // properties, so a provider returning null makes this constructor throw
            // MissingDependencyException.
            InitErrorLogger();
            InitSyntaxCheckAndParserContainer(m_ErrorLogger);
        }

        // SyntaxCheckAndParserContainer
        private void InitSyntaxCheckAndParserContainer(IErrorLogger errorLogger) 
            => m_SyntaxCheckAndParserContainer = new FLDNetSyntaxCheckAndParserContainer(CompileUnit, IdentManager, errorLogger);

        // ErrorLogger
        private void InitErrorLogger()
        {
            // Reading BlockLogicExtractionInterface here makes the dependency object call its
            // provider if it has not done so yet.
            m_ErrorLogger = m_Dependency.BlockLogicExtractionInterface.CreateErrorLogger();
            m_ErrorLogger.ServicId = "FeedbackBlocklogic";
            m_ErrorLogger.ErrorDisplayStrategy = DisplayStrategy.Defer;
            // Reading ParentBlock means a factory cannot be built unless the parent block provider
            // yields a non-null block.
            m_ErrorLogger.FeedbackContext = m_Dependency.ParentBlock.FeedbackContext;
        }

        // NetSerializerStrategyFactory
        private NetSerializerStrategyFactory GetNewNetSerializerStrategyFactory() 
            => new(IdentManager, m_Dependency.WorkingContext, CompileUnit, GateLib.Instance, m_Dependency.OperandTypeStringConverter);

        /// <summary>
        /// Each call makes a fresh strategy factory, which resolves WorkingContext and
        /// OperandTypeStringConverter. The lambda calls GetNewNetSerializerStrategy on every
        /// invocation, so each call yields a new strategy object.
        /// </summary>
        public INetSerializer GetNewFldNetSerializerInstance()
        {
            var factory = GetNewNetSerializerStrategyFactory();
            return new NetSerializer(
                CompileUnit, 
                m_SyntaxCheckAndParserContainer, 
                () => factory.GetNewNetSerializerStrategy());
        }

        /// <summary>
        /// Same as GetNewFldNetSerializerInstance, except that the method group passed as the
        /// delegate makes legacy strategy objects.
        /// </summary>
        public INetSerializer GetNewLegacyFldNetSerializerInstance()
        {
            var factory = GetNewNetSerializerStrategyFactory();
            return new NetSerializer(
                CompileUnit, 
                m_SyntaxCheckAndParserContainer, 
                factory.GetNewLegacyNetSerializerStrategy);
        }
    }

    internal class NetSerializerFactoryDependeny : IFLDNetSerializerFactoryDependeny
    {
        /// <summary>
        /// Providers are held, not values, so nothing is resolved until a property is first read.
        /// </summary>
        private readonly Func<ICompileUnit> m_CompileUnitProvider;
        private readonly Func<IIdentManager> m_IdentManagerProvider;
        private readonly Func<IWorkingContext> m_WorkingContextProvider;
        private readonly Func<IBlock> m_ParentBlockProvider;
        private readonly Func<IOperandTypeStringConverter> m_OperandTypeStringConverterProvider;
        private readonly Func<IBlockLogicExtractionInterface> m_BlockLogicExtractionInterfaceProvider;
        private readonly Func<bool> m_UseLegacySupportProvider;

        /// <summary>
        /// Cache fields: null means not yet resolved.
        /// </summary>
        private ICompileUnit m_CompileUnit;
        private IIdentManager m_IdentManager;
        private IWorkingContext m_WorkingContext;
        private IBlock m_ParentBlock;
        private IOperandTypeStringConverter m_OperandTypeStringConverter;
        private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
        /// <summary>
        /// Nullable so that a resolved false can be cached; with a plain bool, false and unresolved
        /// could not be told apart.
        /// </summary>
        private bool? m_UseLegacySupport;

        /// <summary>
        /// Every provider must be non-null or ArgumentNullException is thrown. No provider is
        /// called here.
        /// </summary>
        private NetSerializerFactoryDependeny(Func<ICompileUnit> compileUnitProvider, Func<IBlock> parentBlockProvider, Func<IIdentManager> identManagerProvider, Func<IWorkingContext> workingContextProvider, Func<IOperandTypeStringConverter> operandTypeStringConverterProvider, Func<IBlockLogicExtractionInterface> blockLogicExtractionInterfaceProvider, Func<bool> useLegacySupportProvider)
        {
            if (compileUnitProvider == null)
            {
                throw new ArgumentNullException(nameof(compileUnitProvider));
            }
            if (parentBlockProvider == null)
            {
                throw new ArgumentNullException(nameof(parentBlockProvider));
            }
            if (identManagerProvider == null)
            {
                throw new ArgumentNullException(nameof(identManagerProvider));
            }
            if (workingContextProvider == null)
            {
                throw new ArgumentNullException(nameof(workingContextProvider));
            }
            if (operandTypeStringConverterProvider == null)
            {
                throw new ArgumentNullException(nameof(operandTypeStringConverterProvider));
            }
            if (blockLogicExtractionInterfaceProvider == null)
            {
                throw new ArgumentNullException(nameof(blockLogicExtractionInterfaceProvider));
            }
            if (useLegacySupportProvider == null)
            {
                throw new ArgumentNullException(nameof(useLegacySupportProvider));
            }

            m_CompileUnitProvider = compileUnitProvider;
            m_ParentBlockProvider = parentBlockProvider;
            m_IdentManagerProvider = identManagerProvider;
            m_WorkingContextProvider = workingContextProvider;
            m_OperandTypeStringConverterProvider = operandTypeStringConverterProvider;
            m_BlockLogicExtractionInterfaceProvider = blockLogicExtractionInterfaceProvider;
            m_UseLegacySupportProvider = useLegacySupportProvider;
        }

        /// <summary>
        /// Each lambda uses null-conditional access, so a null net or a null net.Dependency does
        /// not fail here; the provider returns null and the first read of that property throws
        /// MissingDependencyException. For example, with net null, reading CompileUnit throws with
        /// "compileUnitProvider". The bool parameter is captured as a fixed value.
        /// </summary>
        public static IFLDNetSerializerFactoryDependeny Create(IFLDNet net, bool useLegacySupportProvider = false) 
            => new NetSerializerFactoryDependeny(
                () => net?.Dependency?.CompileUnit,
                () => net?.Dependency?.Parent,
                () => net?.Dependency?.IdentManager,
                () => net?.Dependency?.WorkingContext,
                () => net?.Dependency?.OperandTypeConverter,
                () => net?.Dependency?.BlockLogicExtractionInterface,
                () => useLegacySupportProvider
            );

        /// <summary>
        /// Passes the caller's delegates through unchanged, so a null delegate throws
        /// ArgumentNullException at once.
        /// </summary>
        public static IFLDNetSerializerFactoryDependeny Create(
            Func<ICompileUnit> compileUnitProvider, 
            Func<IBlock> parentBlockProvider, 
            Func<IIdentManager> identManagerProvider, 
            Func<IWorkingContext> workingContextProvider, 
            Func<IOperandTypeStringConverter> operandTypeStringConverterProvider, 
            Func<IBlockLogicExtractionInterface> blockLogicExtractionInterfaceProvider, 
            Func<bool> useLegacySupportProvider) 
            => new NetSerializerFactoryDependeny(
                compileUnitProvider,
                parentBlockProvider, 
                identManagerProvider, 
                workingContextProvider, 
                operandTypeStringConverterProvider, 
                blockLogicExtractionInterfaceProvider, useLegacySupportProvider
            );

        /// <summary>
        /// ??= calls the provider only while the cache is null. On a null result, the throw leaves
        /// the cache unset, so the next read calls the provider again.
        /// </summary>
        public ICompileUnit CompileUnit =>
            m_CompileUnit ??= m_CompileUnitProvider() ??
                              throw MissingDependencyException.Create("compileUnitProvider");

        public IIdentManager IdentManager =>
            m_IdentManager ??= m_IdentManagerProvider() ??
                               throw MissingDependencyException.Create("identManagerProvider");

        public IWorkingContext WorkingContext =>
            m_WorkingContext ??= m_WorkingContextProvider() ??
                                  throw MissingDependencyException.Create("workingContextProvider");

        public IBlock ParentBlock =>
            m_ParentBlock ??= m_ParentBlockProvider() ??
                               throw MissingDependencyException.Create("parentBlockProvider");

        public IOperandTypeStringConverter OperandTypeStringConverter =>
            m_OperandTypeStringConverter ??= m_OperandTypeStringConverterProvider() ??
                                             throw MissingDependencyException.Create(
                                                 "operandTypeStringConverterProvider");

        public IBlockLogicExtractionInterface BlockLogicExtractionInterface =>
            m_BlockLogicExtractionInterface ??= m_BlockLogicExtractionInterfaceProvider() ??
                                                throw MissingDependencyException.Create(
                                                    "blockLogicExtractionInterface");

        /// <summary>
        /// The provider is called at most once, since either result is cached.
        /// </summary>
        public bool UseLegacySupport =>
            m_UseLegacySupport ??= m_UseLegacySupportProvider();
    }
}

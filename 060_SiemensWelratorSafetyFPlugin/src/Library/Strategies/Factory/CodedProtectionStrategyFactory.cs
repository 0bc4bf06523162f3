/*
 * Builds and caches the full list of coded-protection strategies and hands out executers that run
 * them. Its service registrations supply the factories it resolves, and the strategy list is
 * created once, on the first read of Strategies, with one set of shared name conventions, mapping
 * factory and tracer calculation passed to every strategy. An executer created here keeps a
 * reference to this factory and reads Strategies at each run, so the list is built on the first
 * execution at the latest.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Calculation;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Executer;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Factory
{
    /// <summary>
    /// <see cref="ICodedProtectionStrategyFactory"/> implementation
    /// </summary>
    internal class CodedProtectionStrategyFactory : AbstractFactory, ICodedProtectionStrategyFactory
    {
        /// <summary>
        /// Null until Strategies is first read; after that the same list instance is returned on
        /// every access.
        /// </summary>
        private List<ICodedProtectionStrategy> m_Strategies;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="serviceContainer"></param>
        public CodedProtectionStrategyFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// Adds the specific RegisterTypes methods.
        /// </summary>
        protected override void RegisterServices()
        {
            // Each Resolve in this class depends on one of these registrations; dropping one makes
            // the matching property or CreateCodedProtectionStrategies fail when it resolves that
            // interface.
            Register<ILibraryCodedProtectionFactory, LibraryCodedProtectionFactory>();
            Register<IFailsafeBSignatureFactory, FailsafeBSignatureFactory>();
            Register<ILibraryIdentifierMappingFactory, LibraryIdentifierMappingFactory>();
            Register<ITracerCalculationFactory, TracerCalculationFactory>();
        }

        #region properties
        /// <summary>
        /// Resolved on each access and used only for the two if strategies, BeginIfStrategy and
        /// EndIfStrategy.
        /// </summary>
        private ILibraryCodedProtectionFactory CodedProtectionFactory => Resolve<ILibraryCodedProtectionFactory>();

        /// <summary>
        /// Used once, to create the name conventions shared by all strategies.
        /// </summary>
        private IFailsafeBSignatureFactory FailsafeBSignatureFactory => Resolve<IFailsafeBSignatureFactory>();

        /// <summary>
        /// <see cref="ICodedProtectionStrategyFactory.Strategies"/>
        /// </summary>
        public IEnumerable<ICodedProtectionStrategy> Strategies
        {
            get
            {
                // Lazy creation, so none of the resolves in CreateCodedProtectionStrategies run
                // until a caller asks for the strategies.
                if (m_Strategies == null)
                {
                    m_Strategies = CreateCodedProtectionStrategies();
                }

                return m_Strategies;
            }
        }
        #endregion

        /// <summary>
        /// <see cref="ICodedProtectionStrategyFactory.CreateStrategyExecuter"/>
        /// </summary>
        /// <returns></returns>
        public ICodedProtectionStrategyExecuter CreateStrategyExecuter()
        {
            // The executer receives this factory, not a copy of the list, so it sees the cached
            // list built here.
            return new CodedProtectionStrategyExecuter(this);
        }

        #region private methods
        /// <summary>
        /// Creates the initial list of <see cref="ICodedProtectionStrategy"/>'s.
        /// </summary>
        /// <returns></returns>
        private List<ICodedProtectionStrategy> CreateCodedProtectionStrategies()
        {
            // These three objects are created once and shared by every strategy in the list, so
            // any state they hold is common to all of them.
            ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions = FailsafeBSignatureFactory.CreateLibraryIdentifierMappingNameConventions();
            ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory = Resolve<ILibraryIdentifierMappingFactory>();
            ITracerCalculation tracerCalculation = Resolve<ITracerCalculationFactory>().CreateTracerCalculation();

            // List order is execution order: the executer filters this list by priority and node
            // match and runs the survivors in sequence. The tracer strategies are listed If8, If7,
            // If6, and BeginIfStrategy precedes EndIfStrategy, so reordering changes which
            // strategy acts first on a node several of them match.
            return new List<ICodedProtectionStrategy>
            {
                new IfConstantStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, tracerCalculation, IfElementType.If1),
                new IfConstantStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, tracerCalculation, IfElementType.If2),
                new IfConstantStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, tracerCalculation, IfElementType.If3),
                new IfConstantStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, tracerCalculation, IfElementType.If4),
                new IfConstantStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, tracerCalculation, IfElementType.If5),
                new IfTracerStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, IfElementType.If8),
                new IfTracerStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, IfElementType.If7),
                new IfTracerStrategy(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, IfElementType.If6),
                new BeginIfStrategy(libraryIdentifierMappingNameConventions, CodedProtectionFactory),
                new EndIfStrategy(libraryIdentifierMappingNameConventions, CodedProtectionFactory)
            };
        }
        #endregion
    }
}

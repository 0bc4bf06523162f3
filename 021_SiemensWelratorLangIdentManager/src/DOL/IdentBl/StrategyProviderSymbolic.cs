/*
 * Supplies the symbolic strategies. It reports the Dynamic ident-manager strategy and hands out a
 * single SymbolicSimpleAccessStrategy, created in the constructor, for every simple access.
 * GetSimpleAccessStrategy reinitializes that shared instance with the given access before
 * returning it, so a caller holding an earlier result sees it rebound by later calls.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// This class implements all strategies for symbolic management.
    /// </summary>
    internal class StrategyProviderSymbolic : IIdentStrategyProvider
    {
        IdentManagerStrategies m_IdentManagerStrategy;
        ISimpleAccessStrategy m_SimpleAccessStrategy;

        protected ISimpleAccessStrategy SimpleAccessStrategy
        {
            get
            {
                return m_SimpleAccessStrategy;
            }
            set
            {
                m_SimpleAccessStrategy = value;
            }
        }

        public StrategyProviderSymbolic()
        {
            IdentManagerStrategy = IdentManagerStrategies.Dynamic;
            SimpleAccessStrategy = new SymbolicSimpleAccessStrategy();
        }

        public ISimpleAccessStrategy GetSimpleAccessStrategy(ISimpleAccess simpleAccess)
        {
            // The as cast gives null when the argument is not a SimpleAccess, and Init then
            // receives that null.
            SimpleAccessStrategy.Init(simpleAccess as SimpleAccess);
            return SimpleAccessStrategy;
        }

        //implements of the interface IIdentStrategyProvider

        public IdentManagerStrategies IdentManagerStrategy
        {
            get
            {
                return m_IdentManagerStrategy;
            }
            protected set
            {
                m_IdentManagerStrategy = value;
            }
        }
    }
}

using Siemens.Welrator.Lang.IdentManager.Internal.IdentServiceProvider.Strategies;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// This class implements all strategies for absolute management.
    /// </summary>
    internal class StrategyProviderSimpleAbsolute : StrategyProviderSymbolic
    {
        public StrategyProviderSimpleAbsolute()
        {
            // Overrides both values the base constructor set, so only the absolute strategy object
            // is kept after construction.
            IdentManagerStrategy = IdentManagerStrategies.Absolut;
            SimpleAccessStrategy = new AbsoluteSimpleAccessStrategy();
        }
    }
}

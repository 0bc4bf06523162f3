/*
 * Exposes the active ident manager strategy and returns the strategy object for a given simple
 * access.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces
{
    using DOLExternal.Ident;
    using DOLExternal.Workflow;


    internal interface IIdentStrategyProvider
    {
        IdentManagerStrategies IdentManagerStrategy { get; }
  
        ISimpleAccessStrategy GetSimpleAccessStrategy(ISimpleAccess simpleAccess);
    }
}

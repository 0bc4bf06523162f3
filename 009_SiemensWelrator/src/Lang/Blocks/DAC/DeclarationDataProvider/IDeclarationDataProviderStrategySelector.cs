/*
 * Chooses which declaration data provider strategy applies to a given software target.
 */
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider
{
    internal interface IDeclarationDataProviderStrategySelector
    {
        IDeclarationDataProviderStrategy GetStrategy(ISwTarget swTarget);
    }
}

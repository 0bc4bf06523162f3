/*
 * Declares a cache from IIdent keys to IIdentDataEOM values. A decorator interface is itself an
 * IFactoryForIdentDataEOM and also exposes its cache. Callers can therefore use it as a factory
 * and still inspect the cache, for example its entry count.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Cache
{
    // Caching for CreateIdentDataEOM
    internal interface IFactoryForIdentDataEOMCache
    {
        int CountIdentDataInCache { get; }

        bool TryGetIdentDataFromCacheForCreateIdent(IIdent ident, out IIdentDataEOM identData);
        void AddIdentDataToCacheForCreateIdentData(IIdent ident, IIdentDataEOM identData);
    }

    internal interface IFactoryForIdentDataEOMDecoratorForCache : IFactoryForIdentDataEOM
    {
        IFactoryForIdentDataEOMCache Cache { get; }
    }
}

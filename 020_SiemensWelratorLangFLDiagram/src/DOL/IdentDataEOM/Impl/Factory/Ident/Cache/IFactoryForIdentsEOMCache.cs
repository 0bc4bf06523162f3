/*
 * Declares a cache with two separate pairs of lookup and store methods. The first pair is keyed by
 * identity data plus two optional cross-reference locations, and the second by identity data plus
 * one optional location. Each lookup reports a hit through its bool and returns the
 * IIdentFactoryResult through out. Each Add method takes the same key arguments as its matching
 * lookup, plus the result to keep.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache
{
    internal interface IFactoryForIdentsEOMCache
    {
        // Caching for createCallIdent
        bool TryGetResultFromCacheForCreateCallIdent(IIdentDataEOM identData, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation, out IIdentFactoryResult result);
        /// <summary>
        /// Both locations are nullable CrossRefLocation values, so a result can be stored and
        /// looked up without either location.
        /// </summary>
        void AddResultToCacheForCreateCallIdent(IIdentDataEOM identData, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation, IIdentFactoryResult result);

        // Caching for createIdent
        bool TryGetResultFromCacheForCreateIdent(IIdentDataEOM identData, CrossRefLocation? location, out IIdentFactoryResult result);
        void AddResultToCacheForCreateIdent(IIdentDataEOM identData, CrossRefLocation? location, IIdentFactoryResult result);
    }
}

/*
 * Wraps another IFactoryForIdentsEOM with a read-through cache. Each call asks the cache first.
 * Only on a miss does it delegate to the wrapped factory, and it then stores whatever comes back,
 * failures included. Because the cache records the new location or reference on every hit, a
 * cached ident still collects each usage, while the wrapped factory is called again only when the
 * cache has no entry or has evicted a deleted ident.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache
{
   internal class FactoryForIdentsEOMDecoratorForCache
      : Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IFactoryForIdentsEOM
   {
      /// <summary>
      /// The wrapped factory that does the real creation on a cache miss.
      /// </summary>
      Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IFactoryForIdentsEOM
         m_Decorated;
      /// <summary>
      /// Shared lookup and storage for results, including the location bookkeeping done on hits.
      /// </summary>
      IFactoryForIdentsEOMCache m_Cache;

      public FactoryForIdentsEOMDecoratorForCache
         (
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IFactoryForIdentsEOM decorated,
         IFactoryForIdentsEOMCache cache
         )
      {
         if (decorated == null)
         {
            throw new global::System.ArgumentNullException("decorated");
         }

         if (decorated == null)
         {
            throw new global::System.ArgumentNullException("cache");
         }
         m_Decorated = decorated;
         m_Cache = cache;
      }

      public Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult 
         TryCreateCallIdent
            (
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
            global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> blockInterfaceInfoLocation,
            global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> typeOperandLocation
            )
      {
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult result;
         if
            (
            m_Cache.TryGetResultFromCacheForCreateCallIdent
               (identData, blockInterfaceInfoLocation, typeOperandLocation, out result)
            )
         {
            return result;
         }
         else
         {
            // On a miss the wrapped factory gets all three inputs. Its result is cached even when
            // it is unsuccessful, so later identical requests return that failure without calling
            // the factory again.
            result = m_Decorated
               .TryCreateCallIdent(identData, blockInterfaceInfoLocation, typeOperandLocation);
            m_Cache.AddResultToCacheForCreateCallIdent(identData, blockInterfaceInfoLocation, typeOperandLocation, result);
            return result;
         }
      }

      public Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
         TryCreateIdent
            (
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
            global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location
            )
      {
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult result;
         if (m_Cache.TryGetResultFromCacheForCreateIdent(identData, location, out result))
         {
            return result;
         }
         else
         {
            // Same miss handling as TryCreateCallIdent, with the single location used both for the
            // call and for the cache slot.
            result = m_Decorated.TryCreateIdent(identData, location);
            m_Cache.AddResultToCacheForCreateIdent(identData, location, result);
            return result;
         }
      }
   }
}

/*
 * Caches ident factory results per ident data request, in two dictionaries chosen only by whether
 * a cross-reference location was supplied. On a hit, an entry whose successfully created ident has
 * been deleted is removed and reported as a miss. Any other hit is returned, and its ident is
 * given the new usage through AddLocationToIdent, so repeated lookups still record every location.
 * For a block interface info, its type operand is given the usage too. The add methods overwrite
 * an existing entry for the same ident data, and the create-call variants share the dictionaries
 * of the plain variants.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache
{
   internal class FactoryForIdentsEOMCache : IFactoryForIdentsEOMCache
   {
      /// <summary>
      /// Results of requests that came with a location, keyed by ident data, so the equality of
      /// IIdentDataEOM decides what counts as a hit.
      /// </summary>
      System.Collections.Generic.IDictionary
         <
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM,
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
         >
         m_RequestToResultWithXRef
         = new Siemens.Automation.Basics.Collections.Generic.PEDictionary
            <
               Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM,
               Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
            >();
      /// <summary>
      /// Results of requests without a location. Keeping them apart means a request with a location
      /// never gets an entry stored by a location-less request, nor the reverse.
      /// </summary>
      System.Collections.Generic.IDictionary
         <
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM,
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
         >
         m_RequestToResultWithOutXRef
         = new Siemens.Automation.Basics.Collections.Generic.PEDictionary
            <
               Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM,
               Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
            >();

      public FactoryForIdentsEOMCache()
      {
      }

      /// <summary>
      /// Records one usage on a cached ident. A positive RefId with a location adds that location.
      /// A negative RefId without a location only counts a reference. A null ident, RefId zero, a
      /// positive RefId without a location and a negative RefId with one all do nothing.
      /// </summary>
      static void AddLocationToIdent
         (
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRef,
         Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident
         )
      {
         if (ident != null)
         {
            if (ident.RefId > 0 && xRef != null)
            {
               ident.AddLocation(xRef.Value);
            }
            else if (ident.RefId < 0 && xRef == null)
            {
               ident.AddReference();
            }
         }
      }

      /// <summary>
      /// Only whether the location has a value picks the dictionary; the location itself is not
      /// part of the key. Two requests with the same ident data but different locations therefore
      /// share one entry.
      /// </summary>
      System.Collections.Generic.IDictionary
         <
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM,
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult
         >
         GetRequestToResultDict
         (
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRef
         )
      {
         if (xRef == null)
         {
            return m_RequestToResultWithOutXRef;
         }
         else
         {
            return m_RequestToResultWithXRef;
         }
      }

      /// <summary>
      /// The dictionary is picked by blockInterfaceInfoLocation alone; typeOperandLocation only
      /// decides which location the type operand receives on a hit.
      /// </summary>
      public bool TryGetResultFromCacheForCreateCallIdent
         (
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> blockInterfaceInfoLocation,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> typeOperandLocation,
         out Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult result
         )
      {
         var success = false;
         result = null;
         var dict = GetRequestToResultDict(blockInterfaceInfoLocation);
         if (dict.TryGetValue(identData, out result))
         {
            // A successful result whose ident is deleted can't be handed out again. It is removed
            // so that the caller creates it anew and the following add stores the fresh result.
            // Failed results are not removed by this check.
            if
               (
               result.Success
               && result.Ident != null
               && result.Ident.IsDeleted
               )
            {
               dict.Remove(identData);
            }
            else
            {
               // Failed results and results with a null ident also count as hits, so a request
               // that failed once returns the same failure while it stays cached.
               success = true;
               if
                  (
                  result.Success
                  && result.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo
                  )
               {
                  // The cast to the internal interface throws an InvalidCastException if an
                  // IBlockInterfaceInfo does not also implement IBlockInterfaceInfoInternal.
                  var blockInterfaceInfo
                     = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal)result.Ident;
                  var typeOperand
                     = blockInterfaceInfo.TypeOperand;
                  AddLocationToIdent(blockInterfaceInfoLocation, blockInterfaceInfo);
                  // The type operand may be null, in which case AddLocationToIdent does nothing.
                  AddLocationToIdent(typeOperandLocation, typeOperand);
               }
            }
         }

         return success;
      }

      /// <summary>
      /// The entry is stored under blockInterfaceInfoLocation only, so it lands in the same
      /// dictionary slot as a TryCreateIdent result with the same ident data and location presence.
      /// </summary>
      public void AddResultToCacheForCreateCallIdent
         (
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> blockInterfaceInfoLocation,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> typeOperandLocation,
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult result
         )
      {
         AddResultToCacheForCreateIdent
            (identData, blockInterfaceInfoLocation, result);
      }

      public bool TryGetResultFromCacheForCreateIdent
         (
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location,
         out Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult result
         )
      {
         var success = false;
         result = null;
         var dict = GetRequestToResultDict(location);
         if (dict.TryGetValue(identData, out result))
         {
            // Same eviction rule as the create-call lookup.
            if
               (
               result.Success
               && result.Ident != null
               && result.Ident.IsDeleted
               )
            {
               dict.Remove(identData);
            }
            else
            {
               success = true;
               // Usages are recorded only on successful results. A block interface info and its
               // type operand both get the one location, and any other ident gets it directly.
               if (result.Success)
               {
                  if
                     (
                     result.Ident
                     is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo
                     )
                  {
                     var blockInterfaceInfo
                        = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal)result.Ident;
                     var typeOperand
                        = blockInterfaceInfo.TypeOperand;
                     AddLocationToIdent(location, blockInterfaceInfo);
                     AddLocationToIdent(location, typeOperand);
                  }
                  else
                  {
                     AddLocationToIdent(location, result.Ident);
                  }
               }
            }
         }

         return success;
      }

      public void AddResultToCacheForCreateIdent
         (
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
         global::System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> location,
         Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult result
         )
      {
         // Removing first turns the add into an overwrite, so a newer result replaces the stored
         // one instead of meeting a duplicate key in Add.
         var dict = GetRequestToResultDict(location);
         if (dict.ContainsKey(identData))
         {
            dict.Remove(identData);
         }
         dict.Add(identData, result);
      }
   }
}

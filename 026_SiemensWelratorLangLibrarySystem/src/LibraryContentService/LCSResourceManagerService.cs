/*
 * Resolves the name of a library project for a type GUID or a version GUID, using the resource
 * manager held by the library version service, which is fetched on first use. A version GUID is
 * mapped to its element node. That node's type GUID selects a type info, and the type info's
 * library GUID keys the project name dictionary. Any lookup that misses returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Lang.Library.SystemLibrary.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
   /// <summary>LCS resource manager serive accessor implements ILCSResourceManagerService</summary>
   internal class LCSResourceManagerService : DlcBase, ILCSResourceManagerService
   {
      private LcsResourceManager m_LcsResourceManager;

      public bool IsLoaded => IsAttached;

      private LcsResourceManager LcsResourceManager
      {
         // The manager is cached only after a successful fetch, so if the fetch throws, the field
         // stays null and the next access tries again.
         get { return m_LcsResourceManager ?? ( m_LcsResourceManager = GetLCSResourceManager() ); }
      }

      public string FindLibraryProjectFromVersionGuid( Guid versionGuid )
      {
         InternalElementNode internalElementNodeElement;
         if ( LcsResourceManager.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue( versionGuid, out internalElementNodeElement ) )
         {
            return FindLibraryProjectFromTypeGuid( internalElementNodeElement.TypeGuid );
         }
         else
         {
            return string.Empty;
         }
      }

      /// <summary>find project from libaray GUID</summary>
      public string FindLibraryProjectFromTypeGuid( Guid typeGuid )
      {
         var typeInfo = GetTypeInfo( typeGuid );

         // The ContainsKey check keeps the indexer below from throwing KeyNotFoundException for a
         // library GUID that has no project name.
         if ( ( typeInfo != null ) && LcsResourceManager.LibGuidAndAssociatedProjectName.ContainsKey( typeInfo.LibGuid ) )
            return LcsResourceManager.LibGuidAndAssociatedProjectName[typeInfo.LibGuid];

         return string.Empty;
      }

      private LcsResourceManager.TypeInfoContainer GetTypeInfo( Guid typeGuid )
      {
         IDictionary<string, LcsResourceManager.TypeInfoContainer> plcHt;
         if ( LcsResourceManager.TypeGuidPlcHtTypeInfoHt.TryGetValue( typeGuid, out plcHt ) )
         {
            // The entries are keyed by PLC, and the first one whose TypeGuid matches wins, in
            // dictionary enumeration order.
            foreach ( var plc in plcHt.Keys )
            {
               var typeInfo = plcHt[plc];

               if ( typeInfo.TypeGuid.Equals( typeGuid ) )
                  return typeInfo;
            }
         }

         return null;
      }

      private LcsResourceManager GetLCSResourceManager()
      {
         // The direct cast throws InvalidCastException if the resolved service is a different
         // implementation.
         var service = (LibraryVersionService)WorkingContext.DlcResolver.Get<ILibraryVersionService>();
         if ( service.LCSResourceManager == null )
         {
            throw new InvalidDataException( "LCSResourceManager is not loaded." );
         }

         return service.LCSResourceManager;
      }
   }
}

/*
 * Serves the online browsing tree for a controller read through a card reader: it returns the
 * virtual system-data and force-data folders and refreshes the block, tag-table and system
 * folders. Each public method opens a read-level connection through the connection service and
 * works only while that connection is Okay. The connection is disposed in a finally block. When
 * connecting fails, or the object provider reports the update as not processed, the affected
 * children are removed. That removal is queued on the synchronization context and skipped if the
 * browser was disposed before it runs. The Plus target type decides whether force data,
 * synchronous updates and user-type folders apply.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.RequiredServices;
using System;
using System.Collections.Generic;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
   using IOnlineObjectProvider = Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

   /// <summary>
   /// Every collaborator comes from the constructor and never changes. The only mutable state is
   /// the disposed flag read by the queued deletion.
   /// </summary>
   internal class CardReaderTargetObjectBrowser : IOnlineTargetObjectBrowser, IDisposable
   {
      #region Fields

      private readonly ISwControllerTarget m_controllerTarget;
      private readonly IOnlineObjectProvider m_objectProvider;
      private readonly IFolderService m_folderService;
      private readonly IConnectionService m_connectionService;
      private readonly ISynchronizeContext m_syncContext;
      private readonly ICardContentInquirer m_cardContentInquirer;
      private readonly ICardReaderExternalFeatureSet m_externalFeatureSet;

      /// <summary>
      /// Set by Dispose and checked by DeleteDelayed, so deletions queued before disposal do
      /// nothing once they finally run.
      /// </summary>
      private bool m_disposed = false;

      #endregion


      #region Constructor

      public CardReaderTargetObjectBrowser(ISwControllerTarget controllerTarget, IOnlineObjectProvider objectProvider,
                                           IFolderService folderService, IConnectionService connectionService,
                                           ISynchronizeContext syncContext, ICardContentInquirer cardContentInquirer,
                                           ICardReaderExternalFeatureSet externalFeatureSet)
      {
         // Each dependency is checked here, so a missing service fails at construction instead of
         // during a later browsing call.
         if (controllerTarget == null)
            throw new ArgumentNullException("controllerTarget");
         if (objectProvider == null)
            throw new ArgumentNullException("objectProvider");
         if (folderService == null)
            throw new ArgumentNullException("folderService");
         if (connectionService == null)
            throw new ArgumentNullException("connectionService");
         if (syncContext == null)
            throw new ArgumentNullException("syncContext");
         if (cardContentInquirer == null)
            throw new ArgumentNullException("cardContentInquirer");
         if (externalFeatureSet == null)
            throw new ArgumentNullException("externalFeatureSet");

         m_controllerTarget = controllerTarget;
         m_objectProvider = objectProvider;
         m_folderService = folderService;
         m_connectionService = connectionService;
         m_syncContext = syncContext;
         m_cardContentInquirer = cardContentInquirer;
         m_externalFeatureSet = externalFeatureSet;
      }

      #endregion


      #region Methods

      public IBrowsableCollection GetSystemDataFolder(IBrowsable parentElement)
      {
         // The inquirer's HasSystemData is passed as a check to run against the open connection.
         // The virtual folder is looked up only when that check returns true.
         return GetVirtualDataFolder(m_cardContentInquirer.HasSystemData, parentElement, "OnlineSystemDataVirtualFolderRelation");
      }

      public IBrowsableCollection GetForceDataFolder(IBrowsable parentElement)
      {
         // Force data is offered only for Plus targets. Other targets get an empty collection
         // without any connection attempt.
         if (m_controllerTarget is ISwControllerPlusTarget)
         {
            return GetVirtualDataFolder(m_cardContentInquirer.HasForceJob, parentElement, "OnlineForceDataVirtualFolderRelation");
         }
         else
         {
            return new BrowsableCollection();
         }
      }

      public void RequestOnlineBlocksUpdate(IBrowsable parentElement)
      {
         // Declared outside the try so the finally block can dispose whatever connection
         // TryConnect handed out, even when the result was not Okay.
         IConnectionSurrogate connection = null;
         try
         {
            bool processed = false;

            if (m_connectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay)
            {
               processed = UpdateOnlineObjects();
            }

            // processed stays false when connecting fails or the update is not processed, and then
            // the children of parentElement are cleared.
            if (!processed)
            {
               // Accepting every child means the whole content of parentElement is removed, not a
               // filtered subset.
               Func<IBrowsable, bool> predicate = child => true;
               IReadOnlyCollection<IBrowsable> children = m_folderService.GetChildrenOf(parentElement, predicate);
               Delete(children);
            }
         }
         finally
         {
            if (connection != null)
               connection.Dispose();
         }
      }

      /// <summary>
      /// Same flow as RequestOnlineBlocksUpdate. The same UpdateOnlineObjects call refreshes all
      /// dependent online objects, so tag tables have no update call of their own.
      /// </summary>
      public void RequestOnlineTagTablesUpdate(IBrowsable parentElement)
      {
         IConnectionSurrogate connection = null;
         try
         {
            bool processed = false;

            if (m_connectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay)
            {
               processed = UpdateOnlineObjects();
            }

            if (!processed)
            {
               Func<IBrowsable, bool> predicate = child => true;
               IReadOnlyCollection<IBrowsable> children = m_folderService.GetChildrenOf(parentElement, predicate);
               Delete(children);
            }
         }
         finally
         {
            if (connection != null)
               connection.Dispose();
         }
      }

      public void RequestSystemFoldersUpdate(IBrowsable parentElement)
      {
         IConnectionSurrogate connection = null;
         try
         {
            // On success the system folders are created where missing and the method returns
            // early. The deletion below therefore runs only when the connection could not be
            // established.
            if (m_connectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay)
            {
               EnsureSystemFoldersExists();
               return;
            }

            // Children are matched by the suffix of their browsable type name. Only these five
            // folder kinds are removed, and any other child of parentElement stays. For example, a
            // type name ending in ProgramBlocksFolder matches.
            Func<IBrowsable, bool> predicate = child =>
            {
               var typeName = child.GetBrowsableType().TypeName;
               return typeName.EndsWith("ProgramBlocksFolder") ||
                      typeName.EndsWith("ProgramUnitsFolder") ||
                      typeName.EndsWith("TechnologicalParamFolder") ||
                      typeName.EndsWith("ControllerDataTypeFolder") ||
                      typeName.EndsWith("ControllerTagsOnlineFolder");
            };

            IReadOnlyCollection<IBrowsable> children = m_folderService.GetChildrenOf(parentElement, predicate);
            Delete(children);
         }
         finally
         {
            if (connection != null)
               connection.Dispose();
         }
      }

      /// <summary>
      /// Because &amp;&amp; short-circuits, containsFolderData runs only after a successful
      /// connect. On failure an empty collection is returned without calling it.
      /// </summary>
      private IBrowsableCollection GetVirtualDataFolder(Func<IConnectionSurrogate, bool> containsFolderData, IBrowsable parentElement, string relationName)
      {
         IConnectionSurrogate connection = null;
         try
         {
            bool correctTarget = m_connectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay
                                 && containsFolderData(connection);
            return correctTarget ? GetVirtualDataFolder(parentElement, relationName) : new BrowsableCollection();
         }
         finally
         {
            if (connection != null)
               connection.Dispose();
         }
      }

      /// <summary>
      /// The folder is filled only when the relation yields exactly one virtual folder. A null
      /// result, no folders or two or more folders all give an empty collection.
      /// </summary>
      private IBrowsableCollection GetVirtualDataFolder(IBrowsable parentElement, string relationName)
      {
         var folder = new BrowsableCollection(BrowsableCollectionBehavior.AllowSingleElement);

         var browsables = m_folderService.GetVirtualFolders(parentElement, relationName);
         if (browsables != null && browsables.Length == 1)
         {
            folder.Add(browsables[0]);
         }
         return folder;
      }
      #endregion


      /// <summary>
      /// Plus targets update synchronously and count as processed only when the provider returns
      /// Okay. Other targets start the asynchronous update, and its returned bool becomes the
      /// result. Their completion callback discards the final error state.
      /// </summary>
      private bool UpdateOnlineObjects()
      {
         if (m_controllerTarget is ISwControllerPlusTarget)
         {
            return m_objectProvider.UpdateDependantOnlineObjects(m_controllerTarget) == OnlineErrorState.Okay;
         }
         else
         {
            Action<OnlineErrorState> onOnlineFinished = e => { };
            return m_objectProvider.UpdateDependantOnlineObjectsAsync(m_controllerTarget, onOnlineFinished);
         }
      }

      /// <summary>
      /// Tag-table and program-unit folders depend on the external feature set. Code-block and
      /// technological folders are ensured unconditionally, and user-type folders only for Plus
      /// targets.
      /// </summary>
      private void EnsureSystemFoldersExists()
      {
         if (m_externalFeatureSet.IsOnlineTagTableSupported)
         {
            m_folderService.EnsureAppropriateFolderExists(typeof(OnlineEAMTZTagTableData).FullName);
         }

         if (m_externalFeatureSet.IsProgUnitSupported())
         {
            m_folderService.EnsureAppropriateFolderExists(typeof(OnlineUnitData).FullName);
         }

         m_folderService.EnsureAppropriateFolderExists(typeof(OnlineCodeBlockData).FullName);
         m_folderService.EnsureAppropriateFolderExists(typeof(OnlineTechnologicalFeatureData).FullName);

         if (m_controllerTarget is ISwControllerPlusTarget)
         {
            m_folderService.EnsureAppropriateFolderExists(typeof(OnlineUserTypeData).FullName);
         }
      }

      /// <summary>
      /// A null or empty collection queues nothing. Otherwise the deletion is posted to the
      /// synchronization context and runs later, not inside this call.
      /// </summary>
      private void Delete(IReadOnlyCollection<IBrowsable> children)
      {
         if ((children != null) && (children.Count > 0))
         {
            m_syncContext.InvokeAsync(DeleteDelayed, children);
         }
      }

      /// <summary>
      /// Runs from the synchronization context. Returning when disposed keeps a deletion queued
      /// before Dispose from reaching the folder service afterwards.
      /// </summary>
      private void DeleteDelayed(IReadOnlyCollection<IBrowsable> children)
      {
         if (m_disposed)
         {
            return;
         }

         m_folderService.Delete(children);
      }

      #region IDisposable

      /// <summary>
      /// Only sets the disposed flag. The injected services are not disposed here, and repeated
      /// calls change nothing.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (!m_disposed)
         {
            m_disposed = true;
         }
      }

      public void Dispose()
      {
         Dispose(true);
      }

      #endregion
   }
}

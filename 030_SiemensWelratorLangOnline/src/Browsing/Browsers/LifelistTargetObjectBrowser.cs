/*
 * Refreshes blocks, tag tables and system folders for a controller in the lifelist working
 * context. System-data and force-data folders are not supported and throw. Block and tag-table
 * requests connect at read level and start the provider's asynchronous update. If connecting fails
 * or the update is not started, they queue deletion of the program-block or controller-tag folder
 * contents on the synchronization context. System folder updates are queued as a whole and connect
 * through the lifelist non-verified connection service when they run. Both queued callbacks check
 * the disposed flag first, so work posted before Dispose does nothing afterwards.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
   using IOnlineObjectProvider = Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

   /// <summary>
   /// Fields are declared below the constructor. All of them are set once there, except the
   /// disposed flag.
   /// </summary>
   internal class LifelistTargetObjectBrowser : IOnlineTargetObjectBrowser, IDisposable
   {
      #region Constructor

      public LifelistTargetObjectBrowser(ISwControllerTarget controllerTarget, IOnlineObjectProvider objectProvider,
                                         IFolderService folderService, IConnectionService connectionService,
                                         ISynchronizeContext syncContext, IExternalFeatureSet externalFeatureSet)
      {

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
         if (externalFeatureSet == null)
            throw new ArgumentNullException("externalFeatureSet");

         m_controllerTarget = controllerTarget;
         m_objectProvider = objectProvider;
         m_folderService = folderService;
         m_connectionService = connectionService;
         m_syncContext = syncContext;
         m_externalFeatureSet = externalFeatureSet;
      }

      #endregion


      #region Fields

      private readonly ISwControllerTarget m_controllerTarget;
      private readonly IOnlineObjectProvider m_objectProvider;
      private readonly IFolderService m_folderService;
      private readonly IConnectionService m_connectionService;
      private readonly ISynchronizeContext m_syncContext;
      private readonly IExternalFeatureSet m_externalFeatureSet;

      /// <summary>
      /// Written by Dispose and read by both queued callbacks, UpdateSystemFolders and
      /// DeleteDelayed.
      /// </summary>
      private bool m_disposed = false;

      #endregion


      #region Methods

      public IBrowsableCollection GetSystemDataFolder(IBrowsable parentElement)
      {
         // Callers must not ask for these virtual folders in this scope. The IECPL decorator lets
         // this exception through whenever it forwards the call.
         throw new NotSupportedException();
      }

      public IBrowsableCollection GetForceDataFolder(IBrowsable parentElement)
      {
         throw new NotSupportedException();
      }

      public void RequestOnlineBlocksUpdate(IBrowsable parentElement)
      {
         IConnectionSurrogate connection = null;
         try
         {
            bool processed = false;

            if (m_connectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay)
            {
               // The completion callback ignores the final error state, so only the bool returned
               // when starting decides whether the folder is cleared.
               Action<OnlineErrorState> onOnlineFinished = e => { };
               processed = m_objectProvider.UpdateDependantOnlineObjectsAsync(m_controllerTarget, onOnlineFinished);
            }

            if (!processed)
            {
               // Children come from the program block folder located by the folder service, not
               // from parentElement. parentElement is unused here.
               var children = m_folderService.GetChildrenOfProgramBlockFolder();
               Delete(children);
            }
         }
         finally
         {
            if (connection != null)
               connection.Dispose();
         }
      }

      public void RequestOnlineTagTablesUpdate(IBrowsable parentElement)
      {
         IConnectionSurrogate connection = null;
         try
         {
            bool processed = false;

            if (m_connectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay)
            {
               Action<OnlineErrorState> onOnlineFinished = e => { };
               processed = m_objectProvider.UpdateDependantOnlineObjectsAsync(m_controllerTarget, onOnlineFinished);
            }

            if (!processed)
            {
               // Likewise, the controller tags folder is cleared regardless of parentElement.
               IReadOnlyCollection<IBrowsable> children = m_folderService.GetChildrenOfControllerTagsFolder();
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
         // The whole update, connecting included, is posted to the synchronization context. This
         // call returns before any folder is created, and a failed connection deletes nothing.
         m_syncContext.InvokeAsync(UpdateSystemFolders);
      }

      #endregion


      #region Helper

      private void UpdateSystemFolders()
      {
         // A queued update that runs after Dispose returns without connecting.
         if (m_disposed)
            return;

         IConnectionSurrogate connection = null;
         try
         {
            // The injected connection service must also implement the lifelist non-verified
            // interface. Otherwise this cast throws InvalidCastException inside the queued action.
            var lifelistConnectionService = (IConnectionServiceLifelistNonVerified)m_connectionService;
            if (lifelistConnectionService.TryConnect(m_controllerTarget, NeededProtectionLevel.Read, true, out connection) == ConnectResult.Okay)
            {
               // The folder rules match the card reader browser. Tag tables and program units
               // depend on the feature set, code blocks and technological features are ensured
               // unconditionally, and user types only for Plus targets.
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
         }
         finally
         {
            if (connection != null)
               connection.Dispose();
         }
      }

      private void Delete(IReadOnlyCollection<IBrowsable> children)
      {
         // An empty collection queues nothing. Otherwise the deletion runs later on the
         // synchronization context.
         if (children.Count != 0)
         {
            m_syncContext.InvokeAsync(DeleteDelayed, children);
         }
      }

      /// <summary>
      /// The disposed check matters because this runs after an asynchronous hop, possibly once the
      /// browser has been disposed.
      /// </summary>
      private void DeleteDelayed(IReadOnlyCollection<IBrowsable> children)
      {
         if (m_disposed)
         {
            return;
         }

         m_folderService.Delete(children);
      }

      #endregion


      #region IDisposable

      /// <summary>
      /// Only flips the flag. Nothing else is released, and a second call leaves the state
      /// unchanged.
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

using System.Collections.Generic;
using System.Runtime.Caching;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using System;

using IWorkingContext = Siemens.Automation.Basics.IWorkingContext;



namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{
   /// <summary>
   /// Cached IdentManager is a hack to prevent an unbalanced call between BeginTransactionInTechxOnObject and
   /// EndTransactionInTechxOnObject from MU workflow which caused the loss of some user actions when committing a new
   /// transaction.
   /// Do not use this class for other purpose.
   /// </summary>
   public class IecplXRefCache : IDisposable
   {
      #region members
      private MemoryCache m_IdentManagerCache;

      /// <summary>
      /// Keyed by block ID string and limited to 5000 entries, least recently used first out.
      /// </summary>
      private readonly PELeastRecentlyUsedCache<string, bool> m_NeedToSuppressXRefForFBlockCache = new PELeastRecentlyUsedCache<string, bool>(5000);

      private bool m_Disposed;
      #endregion

      #region properties
      public bool IsRegisteredForExecuteEvent { get; internal set; }

      private IdentManagerRegisterMode IdentManagerRegisterMode { get; set; }
      #endregion

      #region public methods
      /// <summary>
      /// Normally, registering IdentManager should be called/disposed when command starts and ends;
      /// however, it is not clear who should manage the command. User actions in MU work flow may lose because no
      /// command is registered for it.
      /// Adding IdentManager cache does not matter if the command exists for it; The cached IdentManager will be
      /// disposed immediately after the command life.
      /// </summary>
      public IIdentManager GetRegisteredIdentManagerFor(ICoreObject coreObject, string contextProviderGuid)
      {
         var cache = GetIdentManagerCache();

         if (coreObject == null)
            throw new ArgumentNullException("coreObject");

         // The key combines object ID and context provider GUID, so the same object under a
         // different context provider gets its own registered IdentManager.
         var key = string.Format("{0}_{1}", coreObject.Id, contextProviderGuid);
         var cachedCookie = (IIdentManagerCookie)cache.Get(key);
         if (cachedCookie != null)
         {
            var cachedIdentManager = (IIdentManager)cachedCookie.IdentManager;
            // A cookie whose IdentManager is not initialized or is already disposed is treated as
            // stale and replaced by a fresh registration.
            if (cachedIdentManager != null && cachedIdentManager.IsInitialized && !cachedIdentManager.IsDisposed)
                  return cachedIdentManager;

            // IM is outdated - remove stale Cookie
            cache.Remove(key);
         }

         var identManager = (IIdentManager)IdentManagerUtilities.LoadIdentManagerFactory(coreObject).GetBusinessLogicIdentManager(coreObject, contextProviderGuid);
         // Uses the mode set by the most recent Executing event. Before any command has run, this
         // is the enum's default value.
         var registeredIdentManagerCookie = identManager.Register( IdentManagerRegisterMode );
         // A default policy sets no expiration, so the cookie stays cached until the command's
         // Executed flush or until this cache is disposed.
         cache.Add(key, registeredIdentManagerCookie, new CacheItemPolicy());

         return identManager;
      }

      public void RegisterToCommandEvent(IWorkingContext projectWorkingContext)
      {
         if (projectWorkingContext == null)
            throw new ArgumentNullException("projectWorkingContext");

         var commandProcessor = projectWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
         if (commandProcessor != null)
         {
            // Both handlers must be removed together in UnregisterFromCommandEvent.
            commandProcessor.Executed += FlushIdentManagerOnCommandExecute;
            commandProcessor.Executing += CheckCommandOnExecuting;
            IsRegisteredForExecuteEvent = true;
         }
      }

      private void CheckCommandOnExecuting(object sender, CommandCancelEventArgs e)
      {
         // Reset to the default at the start of every command, so that the mode chosen for an MU
         // command does not carry over into the next command.
         IdentManagerRegisterMode = IdentManagerRegisterMode.RegisterOnDemand;

         // Only the root command's ID is checked, so every nested command running under an MU root
         // command also registers a new IdentManager.
         if (e.RootCommand.CommandID.StartsWith("Application.MU"))
         {
            IdentManagerRegisterMode = IdentManagerRegisterMode.AlwaysRegisterNewIdentManager;
         }
      }


      public void UnregisterFromCommandEvent(IWorkingContext projectWorkingContext)
      {
         if (projectWorkingContext == null)
            throw new ArgumentNullException("projectWorkingContext");

         var commandProcessor = projectWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
         if (commandProcessor != null)
         {
            commandProcessor.Executed -= FlushIdentManagerOnCommandExecute;
            commandProcessor.Executing -= CheckCommandOnExecuting;
            IsRegisteredForExecuteEvent = false;
         }
      }
      #endregion

      #region private methods
      /// <summary>
      /// Flushes the cached IdentManager on command finish.
      /// </summary>
      protected void FlushIdentManagerOnCommandExecute(object obj, CommandCancelEventArgs args)
      {
         var cache = GetIdentManagerCache();
         // Remove all
         foreach (var item in cache)
         {
            // Remove returns the cookie it took out. Disposing the cookie is what releases the
            // registration, and it is skipped when its IdentManager is already disposed.
            var cookie = cache.Remove(item.Key) as IIdentManagerCookie;
            if (cookie != null && !cookie.IdentManager.IsDisposed)
            {
               cookie.Dispose( );
            }
         }

         // Suppression results are also dropped after each command, so they are recomputed in the
         // next one.
         m_NeedToSuppressXRefForFBlockCache.Clear();
      }

      /// <summary>
      /// Gets the memory cache used to cache the IdentManager for currently running command.
      /// </summary>
      protected MemoryCache GetIdentManagerCache()
      {
         if (m_IdentManagerCache == null)
            m_IdentManagerCache = new MemoryCache("IdentManagerCacheForXRef");

         return m_IdentManagerCache;
      }

      /// <summary>
      /// When a failsafe block is opened, another background identManager is registered for this failsafe block.
      /// Once user changes the address in the BOOL variable of the failsafe block, the cross ref ident manager will
      /// push the change to the background identManager. And failsafe block considers it as user change and recompile
      /// the changed safety code. This causes the deadlock on Tia ObjectServer (See also CiS# 1343398).
      /// To avoid this problem, the cross reference ident manager should not push the change of the failsafe block if
      /// there is already the background ident manager registered for it.
      /// </summary>
      public bool GetSuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNeccessaryFor(ICoreObject block)
      {
         if (block == null)
            throw new ArgumentNullException("block");

         bool needSuppress;
         var sBlockID = block.Id.ToString();
         // Both true and false results are cached, so the IECPL lookup runs at most once per block
         // between flushes.
         if (!m_NeedToSuppressXRefForFBlockCache.TryGetValue(sBlockID, out needSuppress))
         {
            var interfaceBlock = IecplUtilities.GetIECPLObject(block) as IBlock;
            needSuppress = (interfaceBlock != null && interfaceBlock.SuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNecessary());

            m_NeedToSuppressXRefForFBlockCache.Add(sBlockID, needSuppress);
         }

         return needSuppress;
      }
      #endregion

      #region dispose pattern
      public void Dispose()
      {
         Dispose(true);
         System.GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
         if (!m_Disposed)
         {
            if (disposing)
            {
               if (m_IdentManagerCache != null)
                  FlushIdentManagerOnCommandExecute(this, null);
               m_IdentManagerCache?.Dispose();
            }
            m_Disposed = true;
         }
      }
      #endregion
   }
}

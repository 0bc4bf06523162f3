/*
 * Wraps another target object browser and forwards each call only when the target info provider
 * does not report IECPL as disabled for the target. The check is asked again on every call rather
 * than cached, so a change in the provider's answer applies to the next call. Blocked folder
 * queries return null and blocked update requests do nothing. Dispose is passed on to the wrapped
 * browser when it implements IDisposable.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using System;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
   /// <summary>
   /// Decorator that decides if the iecpl objects can be provided within the browsing tree of the online working context
   /// </summary>
   internal class ObjectBrowserIecplSupportDecorator : IOnlineTargetObjectBrowser, IDisposable
   {
      #region Constructor

      public ObjectBrowserIecplSupportDecorator(IOnlineTargetObjectBrowser objectBrowser,
         ITargetInfoProvider targetInfoProvider, ISwControllerTarget onlineTarget)
      {
         if (objectBrowser == null)
            throw new ArgumentNullException("objectBrowser");
         if (targetInfoProvider == null)
            throw new ArgumentNullException("targetInfoProvider");
         if (onlineTarget == null)
            throw new ArgumentNullException("onlineTarget");

         m_objectBrowser = objectBrowser;
         m_targetInfoProvider = targetInfoProvider;
         m_onlineTarget = onlineTarget;
      }

      #endregion

      #region Fields

      /// <summary>
      /// the responsibility chain object browser consumes by calling methods on the decorator
      /// </summary>
      private readonly IOnlineTargetObjectBrowser m_objectBrowser;

      /// <summary>
      /// The target for which to check iecpl support
      /// </summary>
      private readonly ISwControllerTarget m_onlineTarget;

      /// <summary>
      /// The provider for general target information
      /// </summary>
      private readonly ITargetInfoProvider m_targetInfoProvider;
      #endregion

      #region Methods

      /// <summary>
      /// True unless IECPL is disabled for the online target. The provider is asked fresh each
      /// time.
      /// </summary>
      private bool IsTargetSupported()
      {
         return !m_targetInfoProvider.IsIECPLDisabledFor(m_onlineTarget);
      }

      /// <inheritdoc/>
      public IBrowsableCollection GetForceDataFolder(IBrowsable parentElement)
      {
         if (IsTargetSupported())
         {
            return m_objectBrowser.GetForceDataFolder(parentElement);
         }
         // An unsupported target yields null rather than an empty collection, so callers of the
         // decorated browser must handle null.
         return null;
      }

      /// <inheritdoc/>
      public IBrowsableCollection GetSystemDataFolder(IBrowsable parentElement)
      {
         if (IsTargetSupported())
         {
            return m_objectBrowser.GetSystemDataFolder(parentElement);
         }
         // Same rule as the force data folder: null for an unsupported target.
         return null;
      }

      /// <inheritdoc/>
      public void RequestOnlineBlocksUpdate(IBrowsable parentElement)
      {
         // An unsupported target gets neither a refresh nor any deletion of existing children.
         if (IsTargetSupported())
         {
            m_objectBrowser.RequestOnlineBlocksUpdate(parentElement);
         }
      }

      /// <inheritdoc/>
      public void RequestOnlineTagTablesUpdate(IBrowsable parentElement)
      {
         if (IsTargetSupported())
         {
            m_objectBrowser.RequestOnlineTagTablesUpdate(parentElement);
         }
      }

      /// <inheritdoc/>
      public void RequestSystemFoldersUpdate(IBrowsable parentElement)
      {
         // When blocked, no system folder is ensured or removed.
         if (IsTargetSupported())
         {
            m_objectBrowser.RequestSystemFoldersUpdate(parentElement);
         }
      }
      #endregion

      #region IDisposable
      /// <inheritdoc/>
      public void Dispose()
      {
         (m_objectBrowser as IDisposable)?.Dispose();
      }
      #endregion
   }
}

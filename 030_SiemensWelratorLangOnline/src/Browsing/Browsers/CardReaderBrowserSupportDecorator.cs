/*
 * Wraps another online target object browser and forwards each browse and update call to it only
 * when the installed product edition allows card reader browsing. The edition check asks the
 * product version service once, on the first forwarded call, and caches the answer for the
 * lifetime of the decorator. When card reader browsing is not allowed, the folder getters return
 * null and the update requests do nothing. Disposal passes through to the wrapped browser if that
 * browser is disposable.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.ReleaseManagement;
using System;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
   /// <summary>
   /// This decorator class checks whether the installed product version supports Standard Controller and if it does not then
   /// does not browse Card Reader. Otherwise it forwards all calls to underlying decorated browser.
   /// </summary>
   internal class CardReaderBrowserSupportDecorator : IOnlineTargetObjectBrowser, IDisposable
   {
      private readonly IOnlineTargetObjectBrowser m_cardReaderObjectBrowser;
      private readonly IProductVersionService m_productVersionService;
      /// <summary>
      /// Null until the first call to IsCardSupported, and after that holds the cached answer, so
      /// the product version service is queried at most once per instance.
      /// </summary>
      private bool? m_isCardSupported;

      public CardReaderBrowserSupportDecorator(IOnlineTargetObjectBrowser cardReaderObjectBrowser, IProductVersionService productVersionService)
      {
         if (cardReaderObjectBrowser == null)
         {
            throw new ArgumentNullException(nameof(cardReaderObjectBrowser));
         }
         if (productVersionService == null)
         {
            throw new ArgumentNullException(nameof(productVersionService));
         }

         m_cardReaderObjectBrowser = cardReaderObjectBrowser;
         m_productVersionService = productVersionService;
         m_isCardSupported = null;
      }

      private bool IsCardSupported()
      {
         if (!m_isCardSupported.HasValue)
         {
            m_isCardSupported = !IsRunningInBasicEdition();
         }
         return m_isCardSupported.Value;
      }

      /// <summary>
      /// Treats the edition as basic unless some Professional-type product version has an Id
      /// containing the searched substring. An empty version list therefore yields true, which
      /// disables card reader browsing.
      /// </summary>
      private bool IsRunningInBasicEdition()
      {
         var installedProductVersions = m_productVersionService.GetProductVersions(ProductType.Professional);
         foreach (var installedProductVersion in installedProductVersions)
         {
            if (installedProductVersion.Id.Contains("STEP7.Professional"))
            {
               return false;
            }
         }
         return true;
      }

      public IBrowsableCollection GetForceDataFolder(IBrowsable parentElement)
      {
         if (IsCardSupported())
         {
            return m_cardReaderObjectBrowser.GetForceDataFolder(parentElement);
         }
         // Null tells callers that no folder is offered when the edition lacks card reader
         // support.
         return null;
      }

      public IBrowsableCollection GetSystemDataFolder(IBrowsable parentElement)
      {
         if (IsCardSupported())
         {
            return m_cardReaderObjectBrowser.GetSystemDataFolder(parentElement);
         }
         return null;
      }

      public void RequestOnlineBlocksUpdate(IBrowsable parentElement)
      {
         if (IsCardSupported())
         {
            m_cardReaderObjectBrowser.RequestOnlineBlocksUpdate(parentElement);
         }
      }

      public void RequestOnlineTagTablesUpdate(IBrowsable parentElement)
      {
         if (IsCardSupported())
         {
            m_cardReaderObjectBrowser.RequestOnlineTagTablesUpdate(parentElement);
         }
      }

      public void RequestSystemFoldersUpdate(IBrowsable parentElement)
      {
         if (IsCardSupported())
         {
            m_cardReaderObjectBrowser.RequestSystemFoldersUpdate(parentElement);
         }
      }

      /// <summary>
      /// Disposes the wrapped browser only if it implements IDisposable; the product version
      /// service is not disposed here.
      /// </summary>
      public void Dispose()
      {
         (m_cardReaderObjectBrowser as IDisposable)?.Dispose();
      }
   }
}

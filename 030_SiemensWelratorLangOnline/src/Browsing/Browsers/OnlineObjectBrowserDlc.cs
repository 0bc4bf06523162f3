/*
 * Provides the online object browser service of a working context and also creates the browsers
 * for individual targets. Attach loads the object provider, connection service, synchronization
 * context and required service provider by name from the DLC manager. Each IOnlineObjectBrowser
 * call first rejects a null target or one outside this working context. It then obtains the
 * target's browser from the logic provider and forwards the call. Create chooses the browser by
 * scope: lifelist targets get a lifelist browser inside the IECPL decorator, card reader targets
 * get a card reader browser, and any other scope throws.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.OnlineLogic;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ITargetInfoProvider = Siemens.Welrator.Lang.Online.RequiredServices.ITargetInfoProvider;
using IOnlineObjectProvider = Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
   /// <summary>
   /// The class is both the consumer of per-target browsers and, through the explicit factory
   /// interface, their creator handed to the logic provider in Attach.
   /// </summary>
   internal class OnlineObjectBrowserDlc : DlcBase, IOnlineObjectBrowser, IOnlineTargetLogicFactory<IOnlineTargetObjectBrowser>
   {
      #region Fields

      private ITargetInfoProvider m_targetInfoProvider;
      private IOnlineTargetLogicProvider<IOnlineTargetObjectBrowser> m_onlineTargetLogicProvider;
      private IOnlineObjectProvider m_onlineObjectProvider;
      private IRequiredServiceProvider m_requiredServiceProvider;
      private IConnectionService m_connectionService;
      private ISynchronizeContext m_synchronizationContext;

      #endregion

      #region Methods

      protected override void Attach()
      {
         base.Attach();

         // Each service is loaded by name and cast with as. A missing or mismatched service leaves
         // the field null, and the failure shows only when that field is first used.
         m_onlineObjectProvider = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider") as IOnlineObjectProvider;
         m_connectionService = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService") as IConnectionService;
         m_synchronizationContext = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.ThreadSynchronizerContext") as ISynchronizeContext;
         // One loaded object serves as both the required service provider and the target info
         // provider. Each cast can yield null on its own.
         IDlc requiredProvider = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider") as IDlc;
         m_requiredServiceProvider = requiredProvider as IRequiredServiceProvider;
         m_targetInfoProvider = requiredProvider as ITargetInfoProvider;
         // The logic provider receives this instance as the factory for the per-target browsers.
         m_onlineTargetLogicProvider = new OnlineTargetLogicProvider<IOnlineTargetObjectBrowser>(this);
      }

      /// <summary>
      /// Only the target info and logic provider references are cleared. The other loaded services
      /// stay referenced after detaching.
      /// </summary>
      protected override void Detach()
      {
         m_targetInfoProvider = null;
         m_onlineTargetLogicProvider = null;
         base.Detach();
      }

      /// <summary>
      /// Every public call passes through here, so a target from another working context is
      /// rejected with the current scope in the message.
      /// </summary>
      private void ThrowIfTargetDoesNotBelongToWorkingContext(ISwControllerTarget target)
      {
         if (!m_targetInfoProvider.BelongsToWorkingContext(WorkingContext, target))
            throw new WorkingContextException("target object does not belong to this working context. Current working context scope is " + WorkingContext.Scope);
      }

      IOnlineTargetObjectBrowser IOnlineTargetLogicFactory<IOnlineTargetObjectBrowser>.Create(ISwControllerTarget onlineTarget)
      {
         // Lifelist is tested before card reader, so a context satisfying both gets the lifelist
         // browser.
         if (WorkingContextScope.IsLifeList(WorkingContext))
         {
            var folderService = m_requiredServiceProvider.LoadFolderService(onlineTarget);
            var externalFeatures = GetExternalFeatureSet(onlineTarget);

            return new ObjectBrowserIecplSupportDecorator(new LifelistTargetObjectBrowser(onlineTarget, m_onlineObjectProvider,
                folderService, m_connectionService, m_synchronizationContext, externalFeatures), m_targetInfoProvider, onlineTarget);
         }
         else if (WorkingContextScope.IsCardReader(WorkingContext))
         {
            var folderService = m_requiredServiceProvider.LoadFolderService(onlineTarget);

            // The content inquirer comes from the online target logic provider loaded by name.
            // GetOrCreateContentInquirer supplies the inquirer for this target.
            var iContentInquirerFactory = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.OnlineLogic.IOnlineTargetLogicProvider") as IOnlineTargetLogicProvider; // no direct interface for dlc reference for now (load by name to check code use)
            var iContentInquirer = iContentInquirerFactory.GetOrCreateContentInquirer(onlineTarget);

            // Card reader features come from a dedicated feature set built from the target and the
            // target info provider. The lifelist branch instead asks the target's feature set
            // provider.
            var externalFeatures = new CardReaderExternalFeatureSet(onlineTarget, m_targetInfoProvider);

            // Unlike the lifelist branch, the card reader browser is not wrapped in the IECPL
            // decorator.
            var deCOR = new CardReaderTargetObjectBrowser(onlineTarget, m_onlineObjectProvider, folderService,
                                                      m_connectionService, m_synchronizationContext, iContentInquirer, externalFeatures);

            // Only classic controllers get the extra card reader decorator, which also receives
            // the loaded product version service.
            if (onlineTarget is ISwControllerClassicTarget)
            {
               var productVersionService = (IProductVersionService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ProductVersionService", false);
               return new CardReaderBrowserSupportDecorator(deCOR, productVersionService);
            }

            return deCOR;
         }
         else
         {
            throw new WorkingContextException("Unsupported working context scope : " + WorkingContext.Scope);
         }
      }


      private IExternalFeatureSet GetExternalFeatureSet(ISwControllerTarget onlineTarget)
      {
         return m_targetInfoProvider.GetFeatureSetProvider(onlineTarget).GetFeatureSet<IExternalFeatureSet>();
      }

      /// <summary>
      /// Browsers that do not implement IDisposable are left as they are. The IECPL decorator
      /// passes Dispose on to the browser it wraps.
      /// </summary>
      void IOnlineTargetLogicFactory<IOnlineTargetObjectBrowser>.Dispose(IOnlineTargetObjectBrowser service)
      {
         (service as System.IDisposable)?.Dispose();
      }

      /// <summary>
      /// The null check comes before the context check, so a null target throws
      /// ArgumentNullException and not WorkingContextException.
      /// </summary>
      IBrowsableCollection IOnlineObjectBrowser.GetForceDataFolder(ISwControllerTarget onlineTarget, IBrowsable parentElement)
      {
         if (onlineTarget == null)
            throw new System.ArgumentNullException("onlineTarget");

         ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
         // The target's browser answers the query. For lifelist targets this is the IECPL
         // decorator, which can return null.
         return m_onlineTargetLogicProvider.GetOrCreate(onlineTarget).GetForceDataFolder(parentElement);
      }

      IBrowsableCollection IOnlineObjectBrowser.GetSystemDataFolder(ISwControllerTarget onlineTarget, IBrowsable parentElement)
      {
         if (onlineTarget == null)
            throw new System.ArgumentNullException("onlineTarget");

         ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
         return m_onlineTargetLogicProvider.GetOrCreate(onlineTarget).GetSystemDataFolder(parentElement);
      }

      void IOnlineObjectBrowser.RequestSystemFoldersUpdate(ISwControllerTarget onlineTarget, IBrowsable parentElement)
      {
         if (onlineTarget == null)
            throw new System.ArgumentNullException("onlineTarget");

         ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
         // The update methods follow the same order: null check, working-context check, then
         // forwarding to the target's browser.
         m_onlineTargetLogicProvider.GetOrCreate(onlineTarget).RequestSystemFoldersUpdate(parentElement);
      }

      void IOnlineObjectBrowser.RequestOnlineBlocksUpdate(ISwControllerTarget onlineTarget, IBrowsable parentElement)
      {
         if (onlineTarget == null)
            throw new System.ArgumentNullException("onlineTarget");

         ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
         m_onlineTargetLogicProvider.GetOrCreate(onlineTarget).RequestOnlineBlocksUpdate(parentElement);
      }

      void IOnlineObjectBrowser.RequestOnlineTagTablesUpdate(ISwControllerTarget onlineTarget, IBrowsable parentElement)
      {
         if (onlineTarget == null)
            throw new System.ArgumentNullException("onlineTarget");

         ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
         m_onlineTargetLogicProvider.GetOrCreate(onlineTarget).RequestOnlineTagTablesUpdate(parentElement);
      }
      #endregion
   }
}

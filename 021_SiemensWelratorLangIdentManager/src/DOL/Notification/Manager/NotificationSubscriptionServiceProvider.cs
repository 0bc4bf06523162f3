/*
 * Resolves the services a notification subscription needs, using the five dependencies given to
 * the constructor. The services come from several sources: common services of the working context,
 * objects loaded by name or type through its DLC manager and resolver, the core persistence viewed
 * as an IServiceProvider, and the unit service of the stored target. No resolved service is kept
 * in a field, so every call resolves it again.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class NotificationSubscriptionServiceProvider : IRequiredServicesForDoNotificationSubscription
    {
        private readonly IWorkingContext m_WorkingContext;
        private readonly ICorePersistence m_CorePersistence;
        private readonly IBlockInfo m_BlockInfo;
        private readonly ICoreObject m_Target;
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        /// <summary>
        /// All five arguments are required; the first null one, checked in parameter order, raises
        /// ArgumentNullException with its parameter name, and no field is set.
        /// </summary>
        public NotificationSubscriptionServiceProvider(IWorkingContext workingContext, ICorePersistence corePersistence, IBlockInfo blockInfo, ICoreObject target, ICoreExtensionFacade coreExtensionFacade)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (corePersistence == null)
            {
                throw new ArgumentNullException("corePersistence");
            }
            if (blockInfo == null)
            {
                throw new ArgumentNullException("blockInfo");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (coreExtensionFacade == null)
            {
                throw new ArgumentNullException("coreExtensionFacade");
            }
            m_WorkingContext = workingContext;
            m_CorePersistence = corePersistence;
            m_BlockInfo = blockInfo;
            m_Target = target;
            m_CoreExtensionFacade = coreExtensionFacade;
        }

        /// <summary>
        /// Returns null when the block info carries no block core object; otherwise it goes from
        /// that core object to its IECPL object's block interface and asks the interface for the
        /// service.
        /// </summary>
        public IBlockInterfaceNotificationService TryGetBlockInterfaceNotificationService()
        {
            if (m_BlockInfo.BlockCoreObject == null)
            {
                return null;
            }
            return IecplUtilities.GetIECPLObject(m_BlockInfo.BlockCoreObject).BlockInterface.GetService<IBlockInterfaceNotificationService>();
        }

        /// <summary>
        /// This and the next three methods share one pattern: the common service of the requested
        /// type is looked up for m_WorkingContext through the WorkingContextExtensionFacade
        /// singleton.
        /// </summary>
        public IIecplObjectNotificationService TryGetIecplObjectNotificationService()
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<IIecplObjectNotificationService>(m_WorkingContext);
        }

        public ILibraryContentService TryGetLibraryContentService()
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<ILibraryContentService>(m_WorkingContext);
        }

        public ILibraryVersionService TryGetLibraryVersionService()
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<ILibraryVersionService>(m_WorkingContext);
        }

        public IMDDServiceFactoryInternal TryGetMddServiceFactoryInternal()
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<IMDDServiceFactoryInternal>(m_WorkingContext);
        }

        public INotificationService TryGetObjectFrameNotificationService()
        {
            // The persistence is cast explicitly to IServiceProvider, which throws if it does not
            // implement that interface; the returned object is converted with as, so an object of
            // another type yields null.
            return ((IServiceProvider)m_CorePersistence).GetService(typeof(INotificationService)) as INotificationService;
        }

        public ISplSwUnitNotificationProvider TryGetUnitNotificationService()
        {
            // The null-conditional operator makes the result null, instead of throwing, when no
            // unit manager is returned for m_Target.
            return m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(m_Target)?.NotificationProvider;
        }

        public IInstructionProxyNotificationService TryGetInstructionProxyNotificationService()
        {
            // The service is loaded by name and cast explicitly, so a loaded object of another
            // type throws InvalidCastException rather than giving null.
            return (IInstructionProxyNotificationService)m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Notification.InstructionProxyNotificationService");
        }
        #region Utility Methods

        public IEntityDeclarationDataProvider GetDeclarationDataProviderForTags()
        {
            return
                (IEntityDeclarationDataProvider)
                m_WorkingContext.DlcManager.Load("Lang.Tags.DOL.Declaration.DeclarationDataProviderForTags");
        }

        public INamedValueTypesServiceFactory GetNamedValueTypesServiceFactory()
        {
            return m_WorkingContext.DlcResolver.Get<INamedValueTypesServiceFactory>();
        }

        /// <summary>
        /// Uses GetSplSwTarget, not the TryGetSplSwTarget used by NotificationQueueEntry, and casts
        /// the result explicitly to ISwTarget.
        /// </summary>
        public ISwTarget GetSwTarget(ICoreObject coreObject)
        {
            return (ISwTarget)DomainEntityAccess.Instance.GetSplSwTarget(coreObject);
        }

        public ITagService TryGetTagService(ICoreObject target)
        {
            // Works on the target argument, not on m_Target, and builds a new caching scope on
            // each call, so separate calls share no scope.
            var tagServiceFactory = m_WorkingContext.DlcResolver.Get<ITagServiceFactory>();
            ITagServiceScope tagServiceScope = TargetScope.CreateCachingScope(target);
            return tagServiceFactory.CreateTagService(tagServiceScope);
        }

        #endregion
    }
}

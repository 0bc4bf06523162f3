using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.OnlineLogic
{
    /// <summary>
    /// Central access point to get the online logic.
    /// Provides first a service and then method calls to this service. This helps
    /// subscribed services to not have to unsubscribe from any type of events.
    /// </summary>
    /// <remarks>
    /// A service is indented to be a non-serialized singleton instance per 
    /// onlineTarget.
    /// </remarks>
    internal interface IOnlineTargetLogicProvider
    {
        /// <summary>
        /// This function finds an object provider for the online target or creates a new object provider for the online target in case it did not exist before.
        /// Caution: If no objects are on the target, false is returned.
        /// </summary>
        bool TryCreateOrGetObjectProvider(ISwControllerTarget onlineTarget, out IOnlineTargetObjectProvider objectProvider);
        /// <summary>
        /// Tries to find an onlineobject provider for the given online target.
        /// If there is no online object provider for this online target, the function returns false.
        /// </summary>
        bool TryGetObjectProvider(ISwControllerTarget onlineTarget, out IOnlineTargetObjectProvider objectProvider);
        /// <summary>
        /// This function finds a block service for the online target or creates a new block service for the online target.
        /// </summary>
        bool TryCreateOrGetBlockService(ISwControllerTarget onlineTarget, out IOnlineTargetBlockService blockService);
        /// <summary>
        /// This function finds a culture service for the online target or creates a new culture service for the online target
        /// </summary>
        /// <param name="cultureService">for the online target</param>
        bool TryCreateOrGetCultureService(ISwControllerTarget onlineTarget, out IOnlineTargetCultureService cultureService);
        /// <summary>
        /// Utility function to get or create (if new) a content inquirer for the online target
        /// </summary>
        ICardContentInquirer GetOrCreateContentInquirer(ISwControllerTarget onlineTarget);
    }

    /// <summary>
    /// Keeps one service of type TService per online target; disposing the provider disposes the
    /// services it holds.
    /// </summary>
    internal interface IOnlineTargetLogicProvider<TService> : IDisposable
    {
        /// <summary>
        /// Gets or creates a new service for an online target.
        /// </summary>
        /// <param name="onlineTarget">The online target the service will be obtained for.</param>
        /// <returns>An instance of service operating on the <paramref name="onlineTarget"/></returns>
        TService GetOrCreate(ISwControllerTarget onlineTarget);
        /// <summary>
        /// Returns false if no service exists yet for the target; unlike GetOrCreate, it never
        /// creates one.
        /// </summary>
        bool TryGet(ISwControllerTarget onlineTarget, out TService service);
    }
}

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// Adapter for offline service with existing interface <see cref="ISplOnlineService"/>
    /// </summary>
    internal class OfflineService : IOfflineService
    {
        /// <summary>
        /// All queries go through the existing online service after converting the target to its
        /// core object.
        /// </summary>
        private readonly ISplOnlineService m_onlineService;

        /// <summary>
        /// Constructor of this class where it will have its dependency as <see cref="ISplOnlineService"/>
        /// </summary>
        /// <param name="onlineService">Iterface for the existing online service <see cref="ISplOnlineService"/>"/> </param>
        public OfflineService(ISplOnlineService onlineService)
        {
            if (onlineService == null)
            {
                throw new ArgumentNullException("onlineService");
            }

            m_onlineService = onlineService;
        }

        /// <summary>
        /// Provides the information of given offline target is in compare mode or not
        /// </summary>
        /// <param name="offlineTarget">Represents the offline target <see cref="ISwControllerTarget"/>"/></param>
        /// <returns>
        /// Returns true if the given target is in compare mode. Otherwise returns false
        /// </returns>
        public bool IsTargetInCompareMode(ISwControllerTarget offlineTarget)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }

            ICoreObject offlineTargetCoreObj = offlineTarget.ToCoreObject();
            // A null result of ToCoreObject is not checked here and is passed on to the online
            // service as is.
            return m_onlineService.IsInCompareMode(offlineTargetCoreObj);
        }

        /// <summary>
        /// Checks if the given target is online or not.
        /// </summary>
        /// <param name="offlineTarget">Represents the offline target <see cref="ISwControllerTarget"/>"/></param>
        /// <returns>Returns true if the given target is online. Otherwise returns false.</returns>
        /// <exception cref="ArgumentNullException"/> Thrown if <paramref name="offlineTarget"/> is null.
        public bool IsTargetOnline(ISwControllerTarget offlineTarget)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }

            ICoreObject offlineTargetCoreObj = offlineTarget.ToCoreObject();
            // Only the exact Online state counts; every other online state returns false.
            return m_onlineService.GetOnlineState(offlineTargetCoreObj) == Automation.DomainModel.TargetOnlineState.Online;
        }
    }
}

/*
 * Supplies the connectivity services that the online code needs. It loads the connection service
 * and the classic program-blocks browser by interface name through a working context's DLC
 * manager. It also creates the access object used to subscribe to content changes on Plus
 * controller targets.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Migration;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    internal class ConnectivityFactory : IConnectivityFactory
    {
        private readonly IOmsFeedbackContext m_omsFeedbackContext;
        private readonly IWorkingContext m_workingContext;

        public ConnectivityFactory(IWorkingContext workingContext, IOmsFeedbackContext omsFeedbackContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            if (omsFeedbackContext == null)
            {
                throw new ArgumentNullException(nameof(omsFeedbackContext));
            }
            m_workingContext = workingContext;
            m_omsFeedbackContext = omsFeedbackContext;
        }

        public IConnectionService LoadConnectionService()
        {
            // The as cast returns null instead of throwing when the loaded object does not
            // implement this IConnectionService.
            return m_workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IConnectionService") as IConnectionService;
        }

        public IOnlineTargetAccess GetOnlineTargetAccess(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }
            // Only Plus targets are accepted; each call returns a new OMS access object that
            // shares the single feedback context.
            if (!(onlineTarget is ISwControllerPlusTarget))
            {
                //actually there should also be an access type for S7-Classic but that is tied to the connection type used for access
               throw new ArgumentException($"Unexpected controller target type : {onlineTarget.GetType().Name}", nameof(onlineTarget));
            }
            return new OnlineTargetOmsAccess(m_omsFeedbackContext);
        }

       
        /// <summary>
        /// Loads through the offline target's own working context, not the one given to the
        /// constructor, and returns null if the loaded object is not an
        /// IClassicProgramBlocksBrowser.
        /// </summary>
        public IClassicProgramBlocksBrowser LoadClassicProgramBlocksBrowser(ISwControllerClassicTarget offlineTarget)
        {
            return offlineTarget.ToCoreObject().GetWorkingContext().DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IClassicProgramBlocksBrowser") as IClassicProgramBlocksBrowser;
        }
    }
}

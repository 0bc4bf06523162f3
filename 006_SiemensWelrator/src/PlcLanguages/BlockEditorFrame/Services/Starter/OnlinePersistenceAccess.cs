/*
 * Decides whether online persistence access is allowed for a working context by asking the online
 * service whether it is online. The service provider is loaded temporarily through the DLC
 * manager, and the using block releases it once the answer is known.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal class OnlinePersistenceAccess : IOnlinePersistenceAccess
    {
        private static IOnlinePersistenceAccess s_Instance;

        private OnlinePersistenceAccess()
        {
        }

        public static IOnlinePersistenceAccess Instance
        {
            get { return LazyValue.Get(ref s_Instance, () => new OnlinePersistenceAccess()); }
        }

        public bool IsAllowed(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            // A missing provider or a missing ISplOnlineService gives false rather than an
            // exception, but the direct cast throws if GetService returns an object of another
            // type.
            using (workingContext.DlcManager.LoadTemporaryByDlcId(
                DlcIds.Iecpl.SplOnlineServiceProvider, ThrowOnError.Yes, out IServiceProvider onlineServiceProvider))
            {
                if (onlineServiceProvider == null)
                    return false;

                var onlineService = (ISplOnlineService)onlineServiceProvider.GetService(typeof(ISplOnlineService));
                if (onlineService == null)
                    return false;

                return onlineService.IsOnline;
            }
        }
    }
}

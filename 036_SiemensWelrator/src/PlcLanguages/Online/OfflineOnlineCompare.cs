/*
 * Finds the offline/online status service for a core object. It first asks the object itself for
 * the service and, failing that, uses a common accessor service that builds one for that object.
 */
namespace Siemens.Welrator.PlcLanguages.Online
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


    public static class OfflineOnlineCompare
    {
        public static IOfflineOnlineStatus GetComparer(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject", "The parameter must not be null!");
            }

            IOfflineOnlineStatus oooserv = coreObject.GetService<IOfflineOnlineStatus>();

            if (oooserv == null)
            {
                IOfflineOnlineStatusAccessor ooosacc = coreObject.GetCommonService<IOfflineOnlineStatusAccessor>();

                if (ooosacc == null)
                {
                    // Returns null when neither lookup succeeds, so callers must handle a missing
                    // comparer.
                    return null;
                }

                oooserv = ooosacc.GetOfflineOnlineStatus(coreObject);
            }

            return oooserv;
        }
    }
}

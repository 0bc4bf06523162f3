/*
 * Immutable pairing of one web admin user name with its access right offline and online, as
 * WebAdminPresenter produces it. The constructor rejects a null name and stores both rights
 * unchanged.
 */
using System;

namespace Siemens.Welrator.Safety.UI.WebUsers
{
    internal class WebAdminPresentation : IWebAdminPresentation
    {
        public WebAdminPresentation(string userName, WebAdminAccessRight offlineAccessRight, WebAdminAccessRight onlineAccessRight)
        {
            if (userName == null)
            {
                throw new ArgumentNullException(nameof(userName));
            }

            UserName = userName;
            OfflineAccessRight = offlineAccessRight;
            OnlineAccessRight = onlineAccessRight;
        }

        public string UserName { get; }

        public WebAdminAccessRight OfflineAccessRight { get; }

        public WebAdminAccessRight OnlineAccessRight { get; }
    }
}

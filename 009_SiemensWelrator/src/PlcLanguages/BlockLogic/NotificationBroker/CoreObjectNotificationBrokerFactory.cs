/*
 * Hands out notification brokers, keeping one per core context, so repeated requests for the same
 * context share a single broker for as long as the factory lives.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// The factory blocks ask their working context's resolver for: one broker per core context, made by
    /// <see cref="CoreObjectNotificationBroker.Create"/>.
    /// </summary>
    internal sealed class CoreObjectNotificationBrokerFactory : DlcBase, ICoreObjectNotificationBrokerFactory
    {
        private readonly Dictionary<ICoreContext, ICoreObjectNotificationBroker> m_Brokers = new Dictionary<ICoreContext, ICoreObjectNotificationBroker>();

        public ICoreObjectNotificationBroker Create(ICoreContext coreContext)
        {
            // A null context cannot be a dictionary key, so each such call gets a new broker that
            // is not cached.
            if (coreContext == null)
            {
                return CoreObjectNotificationBroker.Create(null);
            }
            // The first request for a context creates and stores its broker; later requests return
            // that same instance.
            if (!m_Brokers.TryGetValue(coreContext, out ICoreObjectNotificationBroker broker))
            {
                m_Brokers[coreContext] = broker = CoreObjectNotificationBroker.Create(coreContext);
            }
            return broker;
        }
    }
}

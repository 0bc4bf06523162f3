// Stands in for the host framework's object frame: the DLC "Siemens.Automation.ObjectFrame.CorePersistence"
// of a working context, the persistence of the open project: a context in memory and its notification
// service, which reports the changes made in that context.
using Siemens.Automation.Basics;

namespace Siemens.Automation.ObjectFrame
{
    [DlcServiceId("Siemens.Automation.ObjectFrame.CorePersistence")]
    public sealed class CorePersistence : ICorePersistence
    {
        readonly CoreContext m_ProjectContext = new CoreContext();

        public ICoreContext ProjectContext => m_ProjectContext;

        public bool TryGetService<T>(out T service) where T : class
        {
            service = m_ProjectContext.NotificationService as T;
            return service != null;
        }
    }
}

// Stands in for the host framework's factory of access control managers: one manager applies everywhere.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization
{
    public class AccessControlManagerFactory : IAccessControlManagerFactory
    {
        readonly AccessControlManager m_Global = new AccessControlManager();

        public IAccessControlManager GetGlobalInstance() => m_Global;
    }
}

/*
 * Creates account-locking roles on demand: each CreateRole call wraps the given attribute access
 * in a new role, and no role is cached or shared. Attach stores the working context and always
 * reports success, and PostAttach does nothing.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic
{
    internal class AccountLockingAtRuntimeRoleFactory : Automation.Basics.IAttachable, IAccountLockingAtRuntimeRoleFactory
    {
        bool Automation.Basics.IAttachable.Attach(Automation.Basics.IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        void Automation.Basics.IAttachable.PostAttach()
        {

        }

        IAccountLockingAtRuntimeRole IAccountLockingAtRuntimeRoleFactory.CreateRole(IAttributeAccess attributeAccess)
        {
            return new AccountLockingAtRuntimeRole(attributeAccess);
        }

        private Automation.Basics.IWorkingContext m_WorkingContext;
    }
}

/*
 * Declares a factory that builds an account-locking role over a given attribute access.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic
{
    internal interface IAccountLockingAtRuntimeRoleFactory
    {
        IAccountLockingAtRuntimeRole CreateRole(IAttributeAccess attributeAccess);
    }
}

/*
 * Declares a factory that builds a data-binding property adapter from the adapter name it is
 * given.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic
{
    internal interface IAccountLockingAtRuntimeAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyAdapterName);
    }
}

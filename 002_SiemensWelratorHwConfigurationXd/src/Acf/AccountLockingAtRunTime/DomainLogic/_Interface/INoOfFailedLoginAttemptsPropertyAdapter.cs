/*
 * Declares a lookup that returns a data-binding property adapter for a given property name.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic._Interface
{
    internal interface INoOfFailedLoginAttemptsPropertyAdapter
    {
        IPropertyAdapter GetPropertyAdapter(string propertyName);
    }
}

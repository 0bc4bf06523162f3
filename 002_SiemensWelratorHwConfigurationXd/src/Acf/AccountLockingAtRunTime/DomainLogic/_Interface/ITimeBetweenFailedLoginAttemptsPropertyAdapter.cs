/*
 * Declares a lookup that hands back a data-binding property adapter for the named property.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic._Interface
{
    internal interface ITimeBetweenFailedLoginAttemptsPropertyAdapter
    {
        IPropertyAdapter GetPropertyAdapter(string propertyName);
    }
}

/*
 * Creates a property adapter for the new system pages, chosen by a name string.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal interface INewSystemPagesAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyAdapterName);
    }
}

/*
 * Creates one property adapter for the given property name.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface IServerPropertyContainerFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyName);
    }
}

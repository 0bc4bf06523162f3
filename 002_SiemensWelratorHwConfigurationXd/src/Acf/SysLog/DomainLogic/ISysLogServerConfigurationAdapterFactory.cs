/*
 * Creates a property adapter for the named server configuration property.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogServerConfigurationAdapterFactory
    {
         IPropertyAdapter CreatePropertyAdapter(string propertyName);
    }
}

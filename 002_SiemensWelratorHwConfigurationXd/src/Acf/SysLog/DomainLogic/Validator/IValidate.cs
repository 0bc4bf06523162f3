/*
 * Validates a syslog address or port from raw input, given a type-descriptor context, a culture
 * and an error-info sink; the address check also returns the detected address type through its out
 * parameter.
 */
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Validator
{
     interface IValidate
    {
        bool ValidateSysLogAddress(object inputAddress, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo, out SysLogAddressType addressType);
        bool ValidateSysLogPort(object inputPort, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo);
    }
}

/*
 * Declares validation of an entered domain name with type context, culture and an error-info
 * object; the domain parameter is optional and defaults to null.
 */
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDomainNameValidatorBLAspect
    {
        bool ValidateDomainName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo, ICoreObject domain = null);
    }
}

/*
 * A public aspect with three validators, one for the default-domain flag and one each for Mrp and
 * sync domain names; each takes the raw input, type context, culture and an error-info object and
 * returns a bool.
 */
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    public interface IDomainValidatorBLAspect : IBLAspect
    {
        bool ValidateIsDefaultDomain(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
            IErrorInfo errorInfo);

        /// <summary>
        /// Unlike IDomainNameValidatorBLAspect, these validators take no domain argument.
        /// </summary>
        bool ValidateMrpDomainName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
            IErrorInfo errorInfo);

        bool ValidateSyncDomainName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
            IErrorInfo errorInfo);
    }
}

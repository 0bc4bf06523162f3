// Stands in for the host framework's validation checker (the DLC Siemens.Automation.DomainServices.ValidationChecker): a
// tag's logical address (the attribute LogicalAddress) is valid where the address service reads it as an address of the
// tag's data type; other attributes are not checked here.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Start.Entries;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.ValidationChecker")]
    public sealed class ValidationChecker : ServiceDlc, IValidationChecker
    {
        public bool IsValid(string scope, string objectTypeName, IBLDataType dataType, string attributeName, string value, IErrorInfo errorInfo)
        {
            if (attributeName != "LogicalAddress")
            {
                throw new NotSupportedException(attributeName);
            }
            var addressService = (IAddressService)WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.AddressService");
            bool valid = addressService.GetAddressDescriptor(scope, objectTypeName, value, dataType) != null;
            errorInfo.ErrorState = valid ? ErrorState.NoError : ErrorState.Error;
            errorInfo.ErrorDescription = valid ? string.Empty : $"'{value}' is no address of an input, output or memory for the type {dataType?.Name}.";
            return valid;
        }
    }
}

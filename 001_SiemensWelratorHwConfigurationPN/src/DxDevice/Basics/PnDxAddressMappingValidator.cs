using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    /// <summary>
    /// The checks of the values typed into the address mapping (the DX transfer area table and details).
    /// </summary>
    internal class PnDxAddressMappingValidator : IPnDxAddressMappingValidator
    {
        /// <summary>A relation needs a name: an empty one (or blanks only) is refused.</summary>
        public bool ValidateRelationName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (string.IsNullOrWhiteSpace(inputValue?.ToString()))
            {
                if (errorInfo != null)
                {
                    errorInfo.ErrorState = ErrorState.Error;
                }
                return false;
            }
            return true;
        }
    }
}

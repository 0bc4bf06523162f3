/*
 * Rejects Guid.Empty as an identifier and reports it with a localized error. GuidTypeConverter
 * maps unparsable text to Guid.Empty, so such input also ends here as an error.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Validation
{
    using System;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Safety.UI.Controls;

    internal class GuidValueValidator : PropertyValidateValueBase<Guid>
    {
        protected override bool OnValidateValue(Guid inputValue, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // Every other value, including any non-empty GUID, passes.
            if (inputValue == Guid.Empty)
            {
                errorInfo.ErrorState = ErrorState.Error;

                errorInfo.ErrorDescription = new MultiLanguageString("MsgUuidNotValid", typeof(FailsafeCommunicationsLeaf))
                                                .ToString();
                return false;
            }

            return true;
        }
    }
}

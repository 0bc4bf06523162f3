/*
 * Validates an update time typed into a property field. The constructor stores the interface
 * submodule's core object, the business validator and the error text provider. Unless runSLC is
 * false, it runs the Cytato and SLC sequence on the decentral interface first, since the comment
 * there says telegram settings depend on the update time. ValidateValue accepts empty or
 * unparseable input and passes a parsed float to SecondLevelValidationUpdateTime. Each of the
 * three error results becomes a warning with localized text and a return of false.
 */
using System;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal class UpdateTimeValidator : IPropertyValidateValue
    {
        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly IUpdateTimeValidatorBL m_ValidatorBL;
        private readonly IErrorDescriptionProvider m_ErrorDescriptionProvider;

        public UpdateTimeValidator( IConfigBase interfaceSubmodule, IUpdateTimeValidatorBL validator, IErrorDescriptionProvider errorDescriptionProvider, bool runSLC = true )
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException( "interfaceSubmodule" );
            }
            // Only the core object is kept; it is what the business validator receives later.
            m_InterfaceSubmodule = interfaceSubmodule.CoreObject;

            // store created validator and description for checking phase
            m_ValidatorBL = validator ?? throw new ArgumentNullException( "validator" );
            m_ErrorDescriptionProvider = errorDescriptionProvider ?? throw new ArgumentNullException( "errorDescriptionProvider" );

            // mind hierarchie: telegram settings requires update time (similar to legacy functionality)
            if (runSLC)
            {
                // The wrapper is disposed as soon as the sequence finishes.
                using (var decentralInterfaceSubmodule = PnIOIFDecentralBLWrapperFactory.Create( interfaceSubmodule ))
                {
                    decentralInterfaceSubmodule.ExecuteCytatoAndSlcSequence();
                }
            }
        }

        public bool ValidateValue( object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo )
        {
            // string empty => no change in value => valid value (otherwise no remove in error collection possible)
            var inputString = inputValue != null ? inputValue.ToString() : null;
            if (string.IsNullOrEmpty( inputString ))
            {
                return true;
            }

            // not convertable value will be converted to a valid value
            float value;
            // Parsing always uses the invariant culture and ignores the cultureInfo argument, so
            // "2.5" parses to 2.5 whatever the UI culture.
            if (!float.TryParse( inputString, NumberStyles.Any, CultureInfo.InvariantCulture, out value ))
            {
                return true;
            }

            // this part can be reached with validation errors only
            if (errorInfo == null)
            {
                // errorInfo is checked only here, so a null errorInfo passes for empty or
                // unparseable input.
                throw new ArgumentNullException( "errorInfo" );
            }

            var validationResult = m_ValidatorBL.SecondLevelValidationUpdateTime( value, m_InterfaceSubmodule );
            switch (validationResult)
            {
                case UpdateTimeError.ValidationErrorNoUpdateTime:
                    errorInfo.ErrorDescription = m_ErrorDescriptionProvider.GetErrorDescription( "Msg_ValidationErrorNoUpdateTime" );
                    // All three errors set the state to Warning, not to an error state, yet still
                    // return false.
                    errorInfo.ErrorState = ErrorState.Warning;
                    return false;
                case UpdateTimeError.ValidationErrorUpdateTimeNotApplicable:
                    errorInfo.ErrorDescription = m_ErrorDescriptionProvider.GetErrorDescription( "Msg_ValidationErrorUpdateTimeNotApplicable" );
                    errorInfo.ErrorState = ErrorState.Warning;
                    return false;
                case UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock:
                    errorInfo.ErrorDescription = m_ErrorDescriptionProvider.GetErrorDescription( "Msg_ValidationErrorUpdateTimeNotEqualSendClock" );
                    errorInfo.ErrorState = ErrorState.Warning;
                    return false;
                // This covers UpdateTimeError.Empty and any other result, all treated as valid.
                default:
                    return true;
            }
        }
    }
}

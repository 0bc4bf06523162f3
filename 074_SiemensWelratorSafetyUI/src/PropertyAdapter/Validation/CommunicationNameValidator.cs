/*
 * Validates a communication name typed by the user and fills an error record with a state and a
 * localized message. Trailing whitespace is removed first. A name equal to the communication's
 * current one is accepted without consulting the model, and any other name is verified by the
 * model against the communication's F-CPU. The model's result is looked up in a static table that
 * gives the error state and a resource key, and the key is resolved to text for the current UI
 * culture.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Safety.Interface.FOM.Communication;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.UI.Controls;

    internal class CommunicationNameValidator : PropertyValidateValueBase<string>
    {
        /// <summary>
        /// Every NameVerificationResult the model can return must have an entry here, or the lookup
        /// below throws KeyNotFoundException. Messages are stored as resource keys and resolved with
        /// the current UI culture on each validation.
        /// </summary>
        private static readonly Dictionary<NameVerificationResult, Tuple<ErrorState, string>> s_ResultMap =
            new Dictionary<NameVerificationResult, Tuple<ErrorState, string>>
                {
                    {
                        NameVerificationResult.Empty, new Tuple<ErrorState, string>(
                                ErrorState.Error,
                                "MsgFCommNameEmpty")
                    },
                    {
                        NameVerificationResult.NotUnique, new Tuple<ErrorState, string>(
                                ErrorState.Error,
                                "MsgFCommNameNotUnique")
                    },
                    {
                        NameVerificationResult.BlockNameNotUnique, new Tuple<ErrorState, string>(
                                ErrorState.Error,
                                "MsgFCommBlockNameNotUnique")
                    },
                    {
                        NameVerificationResult.TooLong, new Tuple<ErrorState, string>(
                                ErrorState.Error,
                                "MsgFCommNameTooLong")
                    },
                    {
                        NameVerificationResult.InvalidCharacters,
                        new Tuple<ErrorState, string>(
                            ErrorState.Error,
                            "MsgFCommNameHasInvalidCharacters")
                    },
                    {
                        NameVerificationResult.Valid, new Tuple<ErrorState, string>(
                                ErrorState.Normal, string.Empty)
                    }
                };

        /// <summary>
        /// Model and communication are fixed at construction. The communication supplies both the
        /// current name and the F-CPU used for verification.
        /// </summary>
        private readonly IFCommunicationModel m_FCommunicationModel;
        private readonly IFCommunication m_FCommunication;

        public CommunicationNameValidator(IFCommunicationModel fCommunicationModel, IFCommunication fCommunication)
        {
            if (fCommunicationModel == null)
            {
                throw new ArgumentNullException("fCommunicationModel");
            }
            if (fCommunication == null)
            {
                throw new ArgumentNullException("fCommunication");
            }

            m_FCommunicationModel = fCommunicationModel;
            m_FCommunication = fCommunication;
        }

        protected override bool OnValidateValue(string inputValue, IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // Only trailing whitespace is removed, so leading spaces reach the model unchanged.
            var inputValueTrimmed = inputValue.TrimEnd();

            // Example: with current name Comm1, the input "Comm1  " trims to Comm1 and is Valid
            // without a model call, while the input Comm2 goes to VerifyCommunicationName.
            var verificationResult = NeedsVerification(inputValueTrimmed)
                                        ? m_FCommunicationModel.VerifyCommunicationName(m_FCommunication.FCpu, inputValueTrimmed)
                                        : NameVerificationResult.Valid;

            var description = s_ResultMap[verificationResult];
            errorInfo.ErrorState = description.Item1;
            // The Valid entry stores an empty key, which yields an empty description instead of a
            // resource lookup.
            errorInfo.ErrorDescription = description.Item2.Length == 0
                                            ? string.Empty
                                            : new MultiLanguageString(description.Item2, typeof(FailsafeCommunicationsLeaf))
                                                .ToString(CultureInfo.CurrentUICulture);

            // Success is read back from the state just written, so only results mapped to Normal
            // return true.
            return errorInfo.ErrorState == ErrorState.Normal;
        }

        private bool NeedsVerification(string inputValueTrimmed)
        {
            // The string == comparison is ordinal, so a change of letter case alone counts as a
            // new name and is verified.
            return inputValueTrimmed != m_FCommunication.CommunicationName;
        }
    }
}

/*
 * Checks a selected existing-UDT value in two stages and writes an error state and message when it
 * fails. First, the object must refer to an actual UDT; if not, the message distinguishes a
 * missing name from a name that was not found. Only then is the UDT checked for F-communication
 * compliance, with a feedback message that includes the UDT and communication names.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Validation
{
    using System;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.UI.Controls;

    internal class FUdtValueValidator : PropertyValidateValueBase<IExistingUdt>
    {
        private readonly IFCommunication m_FCommunication;

        public FUdtValueValidator(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException("fCommunication");
            }

            m_FCommunication = fCommunication;
        }

        protected override bool OnValidateValue(IExistingUdt inputValue, IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // HasUdt is tested before Udt is read, so the compliance check only runs on a resolved
            // UDT.
            if (!inputValue.HasUdt)
            {
                errorInfo.ErrorState = ErrorState.Error;

                // A null or empty name means nothing was chosen; any other name is passed into the
                // not-found message.
                if (string.IsNullOrEmpty(inputValue.UdtName))
                {
                    errorInfo.ErrorDescription = new MultiLanguageString("MsgFUdtMissing", typeof(FailsafeCommunicationsLeaf))
                        .ToString();
                }
                else
                {
                    errorInfo.ErrorDescription = new MultiLanguageString("MsgFUdtNotFound", typeof(FailsafeCommunicationsLeaf), inputValue.UdtName)
                        .ToString();
                }

                return false;
            }

            if (!inputValue.Udt.IsFCommunicationCompliant)
            {
                errorInfo.ErrorState = ErrorState.Error;

                // The communication is used only for its name in this message.
                errorInfo.ErrorDescription =
                    FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.F_Mod_UdtNotCompatible, inputValue.UdtName, m_FCommunication.CommunicationName)
                        .ToString();

                return false;
            }

            // On success errorInfo is not written.
            return true;
        }
    }
}

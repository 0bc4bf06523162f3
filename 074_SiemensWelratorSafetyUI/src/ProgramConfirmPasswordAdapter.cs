/*
 * Validates a confirm-password field against the value held by another password adapter.
 * ValidateValue first runs the inherited checks and then the matching rules in IsValidInput. It
 * records in IsValidated whether the last validation ended with a non-empty matching value. A
 * non-empty confirm entry also makes the target adapter flag itself if it is empty.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Security;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.UI
{
    internal class ProgramConfirmPasswordAdapter : ProgramPasswordAdapter
    {
        private readonly MultiLanguageString m_MsgPasswordNotConfirmed = new MultiLanguageString("MsgPasswordNotConfirmed", typeof(UI.Resources.Global));
        /// <summary>
        /// Adapter whose value must be repeated; its value is read again on every validation.
        /// </summary>
        private readonly ProgramPasswordAdapter m_ToConfirmProgramPasswordAdapter;

        internal ProgramConfirmPasswordAdapter(ObjectId cpuId, Control control, ProgramPasswordAdapter toConfirmProgramPasswordAdapter) : base(cpuId, control)
        {
            m_ToConfirmProgramPasswordAdapter = toConfirmProgramPasswordAdapter;
        }

        /// <summary>
        /// Reset at the start of each enabled validation and set only on a non-empty match, so a
        /// true value cannot outlast a later failed check.
        /// </summary>
        public bool IsValidated { get; private set; }

        /// <summary>
        /// Example: new "abc" with confirm "" fails, new "" with confirm "x" fails, "abc" with
        /// "abd" fails, and both empty passes.
        /// </summary>
        private bool IsValidInput(SecureString confirmSecureString)
        {
            SecureString securestr = (SecureString)m_ToConfirmProgramPasswordAdapter.PropertyValue;

            // new password exists, confirm password cannot be null or empty
            if ((securestr != null && securestr.Length > 0) && (confirmSecureString == null || confirmSecureString.Length == 0))
            {
                return false;
            }

            // new password does not exist, confirm password cannot hold some value
            if ((securestr == null || securestr.Length == 0) && (confirmSecureString != null && confirmSecureString.Length > 0))
            {
                return false;
            }

            // both passwords exist, but do not match each other
            if ((securestr != null && securestr.Length > 0)
                && (confirmSecureString != null && confirmSecureString.Length > 0)
                && !ProgramPasswordAdapter.Compare(securestr, confirmSecureString))
            {
                return false;
            }

            return true;
        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // A disabled field, as after Revoke, always fails and clears IsValidated, and this
            // happens before the null check on errorInfo.
            if (!Enable)
            {
                IsValidated = false;
                return false;
            }

            if (errorInfo == null)
            {
                throw new ArgumentNullException(nameof(errorInfo));
            }

            IsValidated = false;

            // The inherited check runs without a verify callback, because this adapter is built
            // through the two-argument base constructor.
            if (base.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo))
            {
                if (!IsValidInput((SecureString)inputValue))
                {
                    errorInfo.ErrorState = ErrorState.ErrorIndication;
                    errorInfo.ErrorDescription = this.m_MsgPasswordNotConfirmed.ToString();
                    return false;
                }
                if (!InputIsNullOrEmpty(inputValue))
                {
                    IsValidated = true;
                    // Makes an empty new-password field show its error once the confirm field
                    // holds a value.
                    m_ToConfirmProgramPasswordAdapter.ForceErrorIfEmpty();
                }

                return true;
            }

            return false;
        }
    }
}

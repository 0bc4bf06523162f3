/*
 * Binds a secure text box to a SecureString value and validates it for the data-binding layer.
 * ValidateValue reports empty input, values rejected by an optional verify callback and rejected
 * values longer than 30 characters. UpdateSoftIndication colours the control for rejected values
 * and is also called from the PropertyValue getter and from IsValid. ForceErrorIfEmpty switches on
 * a stricter empty check for a single revalidation, and the static Compare checks whether two
 * secure strings hold the same non-empty content. Derived adapters change the verify check by
 * overriding InputIsFalsified.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
    internal class ProgramPasswordAdapter : AbstractCoreAdapter, IPasswordPropertyAdapter
    {
        private readonly MultiLanguageString m_MsgPasswordCannotEmpty = new MultiLanguageString("MsgPasswordCannotEmpty", typeof(UI.Resources.Global));
        /// <summary>
        /// The 30 passed to this message must stay equal to the limit in InputExceedsMaximumLength.
        /// </summary>
        private readonly MultiLanguageString m_MsgPasswordExceedsLength = new MultiLanguageString("MsgPasswordExceedsLength", typeof(UI.Resources.Global), new object[] { 30 });
        /// <summary>
        /// Optional; when it is null, InputIsFalsified accepts every value.
        /// </summary>
        private readonly VerifyPasswordCallback m_VerifyFunction;
        private SecureString m_Value;
        private readonly ObjectId m_CpuId;
        /// <summary>
        /// True only while ForceErrorIfEmpty runs its revalidation.
        /// </summary>
        private bool m_ForceErrorIfEmpty;

        /// <summary>
        /// Builds an adapter without a verify callback, so only emptiness is checked.
        /// </summary>
        internal ProgramPasswordAdapter(ObjectId cpuId, Control control) :
            this(cpuId, control, (VerifyPasswordCallback)null)
        {
        }

        internal ProgramPasswordAdapter(ObjectId cpuId, Control control, VerifyPasswordCallback verifyFunction)
        {
            m_CpuId = cpuId;
            Control = control;
            m_VerifyFunction = verifyFunction;
        }

        /// <summary>
        /// This adapter subscribes to nothing, so there is nothing to release.
        /// </summary>
        protected override void DisposingEvents()
        {

        }

        public override string PropertyName
        {
            get
            {
                return "ProgramPasswordAdapter";
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(SecureString);
            }
        }

        public override bool ReadOnly
        {
            get
            {
                return false;
            }
        }

        public override object PropertyValue
        {
            get
            {
                // Reading the value also refreshes the control's background, so every read has a
                // visible side effect.
                this.UpdateSoftIndication();
                return m_Value;
            }

            set
            {
                // Any value that is not a SecureString is stored as null.
                m_Value = value as SecureString;
            }
        }

        /// <summary>
        /// Returns itself for the adapter, validation and disposal services, and null for any other
        /// type.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            else if (serviceType == typeof(IDisposable))
            {
                return this;
            }
            return null;
        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException(nameof(errorInfo));
            }

            // In forced mode a null or empty value fails outright, and this is the only path in
            // the method that returns false.
            if (m_ForceErrorIfEmpty && InputIsNullOrEmpty(inputValue))
            {
                errorInfo.ErrorDescription = m_MsgPasswordCannotEmpty.ToString();
                errorInfo.ErrorState = ErrorState.ErrorIndication;
                return false;
            }

            // Only editable, enabled fields get the detailed checks; any other field just has its
            // error cleared.
            if (!ReadOnly && Enable)
            {
                // Null means nothing has been entered yet; it is accepted and errorInfo is left
                // unchanged.
                if (InputIsNull(inputValue))
                {
                    return true;
                }
                else if (InputIsEmpty(inputValue))
                {
                    // A value that is present but empty shows the empty message and still returns
                    // true, so only forced mode blocks on it.
                    errorInfo.ErrorDescription = m_MsgPasswordCannotEmpty.ToString();
                    errorInfo.ErrorState = ErrorState.ErrorIndication;
                    return true;
                }
                else if (InputIsFalsified(inputValue))
                {
                    // A rejected value longer than 30 characters also gets the length message. A
                    // shorter rejected value returns true with errorInfo unchanged and gets only
                    // the soft colour. With no callback, even a 40-character value is never
                    // rejected and so never gets the length message.
                    if (this.InputExceedsMaximumLength(inputValue as SecureString))
                    {
                        errorInfo.ErrorDescription = m_MsgPasswordExceedsLength.ToString();
                        errorInfo.ErrorState = ErrorState.ErrorIndication;
                    }
                    this.UpdateSoftIndication();
                    return true;
                }
            }
            // Reached for accepted non-empty values and for read-only or disabled fields.
            ErrorInfoChange(errorInfo, string.Empty, ErrorState.NoError, ErrorType.Unknown);
            return true;
        }

        /// <summary>
        /// Leaves the colour alone for empty input, marks a rejected value through
        /// SetSoftErrorIndication and resets the background for an accepted one; read-only or
        /// disabled fields are not touched.
        /// </summary>
        private void UpdateSoftIndication()
        {
            SecureString securestr = m_Value;

            if (!ReadOnly && Enable)
            {
                if (InputIsNullOrEmpty(securestr))
                {
                    return;
                }
                else if (InputIsFalsified(securestr))
                {
                    SetSoftErrorIndication();
                    return;
                }

                Control.BackColor = Color.Empty;
            }
        }

        protected bool InputIsNullOrEmpty(object input)
        {
            // Any non-null input that is not a SecureString makes the cast throw
            // InvalidCastException.
            return InputIsNull(input) || ((SecureString)input).Length == 0;
        }

        protected bool InputIsNull(object input)
        {
            return input == null;
        }

        protected bool InputIsEmpty(object input)
        {
            return input != null && ((SecureString)input).Length == 0;
        }

        protected virtual bool InputIsFalsified(object input)
        {
            return m_VerifyFunction != null && !m_VerifyFunction(m_CpuId, input as SecureString);
        }

        public override void Revalidate()
        {
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        public void ForceErrorIfEmpty()
        {
            // The flag covers only the validation raised inside Revalidate and is cleared right
            // after it.
            m_ForceErrorIfEmpty = true;
            Revalidate();
            m_ForceErrorIfEmpty = false;
        }

        public bool IsValid
        {
            get
            {
                // True only for a non-empty value that the verify check accepts; reading it also
                // refreshes the soft indication.
                UpdateSoftIndication();
                if (InputIsNullOrEmpty(m_Value))
                {
                    return false;
                }
                return !InputIsFalsified(m_Value);
            }
        }

        public void Validate()
        {
            Revalidate();
        }

        public void ClearAdapterState()
        {
            Control.BackColor = Color.Empty;
            // The value becomes a new empty SecureString rather than null, so later checks see the
            // field as empty.
            m_Value = new SecureString();
            Revalidate();
        }

        /// <summary>
        /// Null or empty on either side returns false, so two empty values never compare equal; a
        /// length mismatch returns before any decoding.
        /// </summary>
        public static bool Compare(SecureString a, SecureString b)
        {
            if (a == null)
            {
                return false;
            }
            if (b == null)
            {
                return false;
            }
            if (a.Length <= 0)
            {
                return false;
            }

            if (b.Length <= 0)
            {
                return false;
            }

            if (a.Length != b.Length)
            {
                return false;
            }

            // Both values are decoded to managed strings for a culture-invariant comparison.
            string stringA = ConvertToString(a);
            string stringB = ConvertToString(b);

            if (!string.Equals(stringA, stringB, StringComparison.InvariantCulture))
            {
                return false;
            }

            return true;
        }

        private static string ConvertToString(SecureString secureString)
        {
            IntPtr unsafePassword = IntPtr.Zero;

            try
            {
                unsafePassword = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(unsafePassword);
            }
            finally
            {
                // The unmanaged copy is zeroed and freed in finally, so this also happens when
                // reading it fails.
                Marshal.ZeroFreeGlobalAllocUnicode(unsafePassword);
            }
        }

        private bool InputExceedsMaximumLength(SecureString secureString)
        {
            if (secureString == null)
            {
                return false;
            }

            return secureString.Length > 30;
        }
    }

}

/*
 * Binds a member's name for reading and writing through getter and setter delegates passed to the
 * base adapter, and checks new names before they are accepted. ValidateValue lets array elements
 * through at any length and accepts other names of up to 128 characters, copying the adapter's
 * current error state on success. A longer name is rejected with a warning and a localized message
 * that gives the limit and the actual length. After each write the error information is updated.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using Siemens.Welrator.Lang.BlockInterface.DataObjects;
    using Siemens.Welrator.Lang.BlockInterface.DebugService;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Member;

    /// <summary>
    /// PropertyAdapter for retrieving and setting the name of a member.
    /// Names exceeding the maximum length are rejected (except for array elements).
    /// </summary>
    internal class NameProperty : MemberPropertyAdapter<string>
    {
        #region Constants

        private const int s_MaxNameLength = 128;

        #endregion Constants

        #region Constructors

        public NameProperty(UiObjectMember member)
            : base(member, MemberProperty.Name, m => m.Name, (m, v) => m.Name = v)
        {
        }

        #endregion Constructors

        #region IPropertyAdapter Members

        public override object PropertyValue
        {
            set
            {
                base.PropertyValue = value;
                UpdateErrorInfo();
            }
        }

        /// <summary>
        /// Checks whether the given name does not exceed the maximum name length
        /// </summary>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // Convert.ToString returns an empty string for null, so a null input passes the length
            // check.
            string name = Convert.ToString(inputValue);
            // Example: a 129-character name on an ordinary member fails, while the same name on an
            // array element passes.
            if (Member is ArrayElement || name.Length <= s_MaxNameLength)
            {
                // On success the error info is not cleared. It receives the adapter's own current
                // description and state.
                errorInfo.ErrorDescription = ErrorDescription;
                errorInfo.ErrorState = ErrorState;
                return true;
            }

            errorInfo.ErrorState = ErrorState.Warning;
            errorInfo.ErrorDescription = Utilities.GetFeedbackString("MsgNameLength", s_MaxNameLength, name.Length).ToString(Thread.CurrentThread.CurrentUICulture);
            return false;
        }

        #endregion IPropertyAdapter Members
    }
}

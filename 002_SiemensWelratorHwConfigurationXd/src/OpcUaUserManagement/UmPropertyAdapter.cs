/*
 * Wraps one editable value of an OPC UA user so a property grid can show and change it. Reads
 * return the stored value. A write to the "Password" property goes to the user object and then
 * shows a fixed mask. A write to any other property is accepted only when the text differs and,
 * unless it differs only in letter case, when the user reports the name unique; PropertyChanged is
 * raised after the value is stored. The password editor is created through TypeEditor and kept in
 * a field, so the password write path uses it only if TypeEditor was read first; otherwise the raw
 * string becomes the password.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// Property adapter for Unified OPC UA users
    /// </summary>
    internal class UmPropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IDisposable
    {
        /// <summary>
        /// Current display value. It is null after Dispose, and while it is null every write to
        /// PropertyValue is ignored and PropertyType throws a NullReferenceException.
        /// </summary>
        private object m_PropertyAdapterValue;
        private readonly IOpcUaUser m_User;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Set only by GetPasswordTypeEditor, and stays null when no editor factory is registered.
        /// </summary>
        private UITypeEditorBase m_PasswordTypeEditor;

        public UmPropertyAdapter(
            string adapterName,
            object adapterValue,
            IOpcUaUser user,
            IWorkingContext workingContext)
        {
            m_User = user;
            PropertyName = adapterName;
            m_PropertyAdapterValue = adapterValue;
            // Only workingContext is checked here; user is stored as given and is first used on a
            // write.
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        #region IPropertyAdapter

        /// <inheritdoc/>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <inheritdoc/>
        public void SetValueWithoutCommand(object value)
        {
            m_PropertyAdapterValue = value;
        }

        /// <inheritdoc/>
        public object PropertyValue
        {
            get
            {
                return m_PropertyAdapterValue;
            }
            set
            {
                // A null new value or a null stored value makes the write a no-op that raises no
                // event.
                if (value == null || m_PropertyAdapterValue == null)
                {
                    return;
                }

                string stringValue = value.ToString();
                if (PropertyName == "Password")
                {
                    // apparently hw config piggybacks password validator for passwords
                    IPasswordConfigurationTypeEditor passwordConfigurationTypeEditor = m_PasswordTypeEditor as IPasswordConfigurationTypeEditor;
                    // Without the custom editor, the typed text itself becomes the password,
                    // passed as a SecureString that is disposed right after the call, and empty
                    // text leaves the password unchanged. With the editor, its captured password
                    // is used, and nothing is set if it holds none.
                    if (passwordConfigurationTypeEditor == null 
                        && !string.IsNullOrEmpty(stringValue))
                    {
                        using (var secureString = SecUtilities.StringToSecureString(stringValue))
                        {
                            m_User.SetUserPassword(secureString);
                        }
                    }
                    else if (passwordConfigurationTypeEditor?.UserEnteredPassword != null)
                    {
                        m_User.SetUserPassword(passwordConfigurationTypeEditor.UserEnteredPassword);
                    }

                    // PDE needs to set a constant string
                    SetPropertyAdapterValue("*************", false);
                }
                else if (string.CompareOrdinal(m_PropertyAdapterValue.ToString(), stringValue) != 0)
                {
                    // Example: stored "Operator" and new "operator" differ ordinally but match
                    // when both are upper-cased, so sameValue is true and the uniqueness check is
                    // skipped.
                    bool sameValue = m_PropertyAdapterValue.ToString().ToUpperInvariant().Equals(stringValue.ToUpperInvariant());
                    SetPropertyAdapterValue(stringValue, sameValue);
                }
           }
        }

        /// <summary>
        /// Stores the value and notifies the grid. When isSameValue is false, the value is dropped
        /// without any event unless the user is a UserBrowsable that reports the name unique.
        /// </summary>
        private void SetPropertyAdapterValue(string value, bool isSameValue)
        {
            UserBrowsable userBrowsable = m_User as UserBrowsable;
            if (!isSameValue)
            {
                if (userBrowsable == null || !userBrowsable.IsNameUnique(value))
                {
                    return;
                }
            }

            // Update Value
            m_PropertyAdapterValue = value;

            // Update PG
            PropertyAdapterUpdateEventArgs args = new PropertyAdapterUpdateEventArgs(true, true);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <inheritdoc/>
        public TypeConverter TypeConverter
        {
            get
            {
                // Only the Password property gets a converter; every other property gets null.
                if (PropertyName == "Password")
                {
                    return new PasswordTypeConverter();
                }

                return null;
            }
        }

        /// <inheritdoc/>
        public virtual object TypeEditor
        {
            get
            {
                // Each read creates a new editor, which replaces the one the PropertyValue setter
                // consults.
                if (PropertyName == "Password")
                {
                    return GetPasswordTypeEditor();
                }

                return null;
            }
        }

        /// <inheritdoc/>
        public bool ReadOnly => false;

        /// <inheritdoc/>
        public bool Browsable => true;

        /// <inheritdoc/>
        public bool Enable => true;

        /// <inheritdoc/>
        public string PropertyName { get; private set; }

        /// <inheritdoc/>
        public object PropertyOwner => this;

        /// <inheritdoc/>
        public Type PropertyType => m_PropertyAdapterValue.GetType();

        #endregion

        #region IInputValidator

        /// <inheritdoc/>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Missing errorInfo or input returns false without touching errorInfo; any other input
            // is accepted and errorInfo is reset to no error.
            if (errorInfo == null || inputValue == null)
            {
                // severe issue
                return false;
            }

            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = string.Empty;
            return true;
        }

        #endregion

        #region IServiceProvider implementation

        /// <inheritdoc/>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }

            // Any type the adapter is an instance of, including each interface it implements,
            // resolves to the adapter itself.
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Clears the value, the name and all PropertyChanged subscribers. After that,
        /// PropertyValue writes are ignored and PropertyType throws.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed resources
                m_PropertyAdapterValue = null;
                PropertyName = null;
                PropertyChanged = null;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// The TryGet result is not checked; a missing factory leaves m_PasswordTypeEditor null,
        /// and that null is returned. The editor is created with the Web password policy.
        /// </summary>
        private object GetPasswordTypeEditor()
        {
            m_WorkingContext.DlcResolver.TryGet<IPasswordConfigurationTypeEditorFactory>(out var factory);
            m_PasswordTypeEditor = factory?.CreateTypeEditor(PasswordPolicyType.Web);
            return m_PasswordTypeEditor;
        }
    }
}

/*
 * Provides the UI adapter for choosing an access level by passing everything through to a wrapped
 * business-logic access-level adapter. Enable, ReadOnly and PropertyValue are read from that
 * adapter, and PropertyValue is also written to it; each write triggers a full refresh of this
 * adapter. Subscribing to PropertyChanged also subscribes to the wrapped adapter, so its changes
 * refresh this one as well. Validation checks the input against NamedValues, which the factories
 * assign right after construction. GetService hands out the adapter itself as its own validator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    /// <summary>
    /// Access level focus adapter implementation
    /// </summary>
    internal class AccessLevelUiAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        /// <summary>
        /// Business-logic adapter that holds the real access level; every value and state read
        /// below is forwarded to it.
        /// </summary>
        readonly IPropertyAdapter m_AccessLevelBlAdapter;

        /// <summary>
        /// The base call declares the property as uint with a default of 0u, which matches the uint
        /// values the factories put into NamedValues.
        /// </summary>
        internal AccessLevelUiAdapter(string propertyName , IPropertyAdapter accessLevelBlAdapter)
             : base(true, null, null, true, propertyName, null, typeof(uint), 0u, null)
        {
            m_AccessLevelBlAdapter = accessLevelBlAdapter;
        }
        #region IPropertyValidater Implementation 
        /// <summary>
        /// The returned value is true on every path, so the verdict travels only through errorInfo.
        /// With no errorInfo nothing is checked at all.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // An input is accepted only if it equals the value of one of the selectable entries;
            // Equals on boxed values also compares type, so an int 1 does not match a uint 1.
            if (NamedValues.Any(x => x.Value.Equals(inputValue)))
            {
                if (errorInfo == null)
                {
                    return true;
                }

                errorInfo.ErrorDescription = string.Empty;
                errorInfo.ErrorState = ErrorState.Ok;
            }
            else
            {
                if (errorInfo == null)
                {
                    return true;
                }

                // Any value outside the offered list is reported as out of range, while the call
                // still returns true.
                errorInfo.ErrorDescription = new MultiLanguageString(DialogResource.Msg_ValueOutOfRange).ToString();
                errorInfo.ErrorState = ErrorState.InvalidError;
            }
            return true;
        }
        #endregion

        #region IPropertyAdapter - Overridden (Alphabetical)
        public override bool Enable
        {
            get
            {
                return m_AccessLevelBlAdapter.Enable;
            }
        }

        public override bool ReadOnly
        {
            get
            {
                return m_AccessLevelBlAdapter.ReadOnly;
            }
        }

        /// <summary>
        /// Sets and returns Access Level
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                return m_AccessLevelBlAdapter.PropertyValue;
            }

            set
            {
                m_AccessLevelBlAdapter.PropertyValue = value;

                // The refresh makes the UI read the value back from the wrapped adapter, so it
                // shows what the business logic actually stored.
                Refresh(PropertyChangedReason.All, true); //Refresh UI option
            }
        }
        /// <summary>
        /// Raises a refresh when dependent adapter change
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Each add also registers the refresh handler on the wrapped adapter, and each remove
            // takes one registration back, so adds and removes must stay paired.
            add
            {
                m_AccessLevelBlAdapter.PropertyChanged += OnDependentAdapterChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                m_AccessLevelBlAdapter.PropertyChanged -= OnDependentAdapterChanged;
                base.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Forwards any change of the wrapped adapter as a full refresh with visual properties, so
        /// enable and read-only states are re-evaluated too.
        /// </summary>
        private void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            //Refresh UI option
            Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>
        /// Returning this for IPropertyValidateValue is how the UI finds ValidateValue; all other
        /// services come from the base class.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return base.GetService(serviceType);
        }
        #endregion
    }
}

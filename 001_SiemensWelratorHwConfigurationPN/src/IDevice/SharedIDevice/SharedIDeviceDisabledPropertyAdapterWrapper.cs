/*
 * Decorates a property adapter so that its enabled state also depends on the SharedAccessResult
 * held by a second adapter. Everything else is forwarded to the real adapter. The combined Enable
 * value drives three things: hiding the value when configured to, dropping error info from change
 * notifications, and refusing validation. Change events of both inner adapters are hooked only
 * while the wrapper itself has subscribers.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This <see cref="IPropertyAdapter"/> implementation wraps another adapter and applies the result of another
    /// adapter on the Enable status of the wrapped adapter. So the wrapped adapter gets disabled, if the another
    /// adapter returns an outside of project or unknown SharedAccessResult value.
    /// </summary>
    internal class SharedIDeviceDisabledPropertyAdapterWrapper : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
    {
        #region Implement IPropertyAdapter

        private readonly IPropertyAdapter m_RealAdapter;
        private readonly IPropertyAdapter m_SharedAdapter;
        /// <summary>
        /// When true, PropertyValue reads as null whenever Enable is false.
        /// </summary>
        private readonly bool m_HideValueIfDisabled;

        public SharedIDeviceDisabledPropertyAdapterWrapper(IPropertyAdapter realAdapter,
            IPropertyAdapter sharedAdapter, bool hideValueIfDisabled)
        {
            m_RealAdapter = realAdapter ?? throw new ArgumentNullException(nameof(realAdapter));
            m_SharedAdapter = sharedAdapter ?? throw new ArgumentNullException(nameof(sharedAdapter));
            m_HideValueIfDisabled = hideValueIfDisabled;
        }

        /// <summary>
        /// Returns itself for the validation service so validation passes through the Enable check.
        /// For any other type it asks the real adapter, then falls back to the real adapter itself
        /// if it implements the requested type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof (IPropertyValidateValue))
            {
                return this;
            }
            var retValue = m_RealAdapter.GetService(serviceType);
            if (retValue == null && serviceType.IsInstanceOfType(m_RealAdapter))
            {
                retValue = m_RealAdapter;
            }
            return retValue;
        }

        /// <summary>
        /// Forwards the write unconditionally. Neither this method nor the PropertyValue setter
        /// checks Enable; only ValidateValue refuses input for a disabled property.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {
            m_RealAdapter.SetValueWithoutCommand(value);
        }

        public object PropertyValue
        {
            get
            {
                // Example: with hiding on, the real adapter enabled, and the shared value outside
                // of project, Enable is false and the value reads as null.
                if (m_HideValueIfDisabled && !Enable)
                {
                    return null;
                }
                return m_RealAdapter.PropertyValue;
            }
            set { m_RealAdapter.PropertyValue = value; }
        }

        public TypeConverter TypeConverter => m_RealAdapter.TypeConverter;

        public object TypeEditor => m_RealAdapter.TypeEditor;

        public bool ReadOnly => m_RealAdapter.ReadOnly;

        public bool Browsable => m_RealAdapter.Browsable;

        /// <summary>
        /// A disabled real adapter always wins. Otherwise a SharedAccessResult that is outside of
        /// project or unknown disables the property. Any other shared value, including null, leaves
        /// the real adapter's enabled state as the answer.
        /// </summary>
        public bool Enable
        {
            get
            {
                if (!m_RealAdapter.Enable)
                {
                    return false;
                }
                var value = m_SharedAdapter.PropertyValue;
                if (value is SharedAccessResult valueAsSharedAccessResult)
                {
                    return !valueAsSharedAccessResult.IsOutsideOfProject && !valueAsSharedAccessResult.IsUnknown;
                }
                // Reached only after the real adapter reported enabled above, so this reads that
                // state a second time.
                return m_RealAdapter.Enable;
            }
        }

        public string PropertyName => m_RealAdapter.PropertyName;

        public object PropertyOwner => m_RealAdapter.PropertyOwner;

        public Type PropertyType => m_RealAdapter.PropertyType;

        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // The first subscriber hooks both inner adapters. Later subscribers only join the
                // wrapper's own delegate.
                if (m_PropertyChanged == null)
                {
                    m_RealAdapter.PropertyChanged += OnRealAdapterChanged;
                    m_SharedAdapter.PropertyChanged += OnSharedAdapterChanged;
                }
                m_PropertyChanged += value;
            }
            remove
            {
                // The inner handlers are unhooked only when the last wrapper subscriber leaves.
                // Removing a handler when none are registered does not unhook anything twice.
                bool wasListening = m_PropertyChanged != null;
                m_PropertyChanged -= value;
                if (wasListening && m_PropertyChanged == null)
                {
                    m_RealAdapter.PropertyChanged -= OnRealAdapterChanged;
                    m_SharedAdapter.PropertyChanged -= OnSharedAdapterChanged;
                }
            }
        }

        /// <summary>
        /// Forwarding is needed because a new shared value can flip Enable, and with it the visible
        /// value and the validation result.
        /// </summary>
        private void OnSharedAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // This event is triggered if the shared access adapter changed.
            // Send the event but don't fill it with additional information.
            m_PropertyChanged?.Invoke(sender, new PropertyAdapterUpdateEventArgs());
        }

        private void OnRealAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // if the property isn't enabled, don't show the error message
            if (e.ErrorInfo != null && !Enable)
            {
                // Clears the error on the incoming args object itself, which is then passed on
                // unchanged to the wrapper's subscribers.
                e.ErrorInfo = null;
            }
            m_PropertyChanged?.Invoke(sender, e);
        }

        #endregion

        #region Implement IPropertyValidateValue

        /// <summary>
        /// Input for a disabled property is rejected outright. Otherwise validation is delegated to
        /// the real adapter's validator, if it has one.
        /// </summary>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            // don't allow setting of disabled properties
            if (!Enable)
            {
                return false;
            }
            // Looks for a validator on the real adapter itself, then through its GetService; when
            // neither exists the input is accepted.
            var validator = (m_RealAdapter as IPropertyValidateValue)
                            ?? m_RealAdapter.GetService(typeof (IPropertyValidateValue)) as IPropertyValidateValue;
            // With no validator available, the input is accepted.
            return validator?.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo) ?? true;
        }

        #endregion
    }
}

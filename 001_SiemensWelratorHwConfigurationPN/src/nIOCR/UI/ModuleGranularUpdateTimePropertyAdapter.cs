/*
 * Adapts one update-time cell of the module-granular grid to the property framework. Reads go
 * through a get callback and writes through a set callback, and validation is handed to multicast
 * callbacks. While the adapter is read-only, reads return the value the setter last cached instead
 * of calling the get callback. In refresh-update-time mode the raw value is scaled and formatted
 * as text, then looked up among the named values; otherwise it is used directly as an index into
 * them. Text input is mapped back to a named value's Value before any validation callback sees it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Services;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI
{
    /// <summary>
    /// Module granularity property adapter for <see cref="ModuleGranularGridView"/>
    /// </summary>
    public class ModuleGranularUpdateTimePropertyAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        GetPropertyCallback m_GetHandler;
        SetPropertyCallback m_SetHandler;
        ValidateValueCallback m_ValidateValueCallback;
        IsValidCallback m_IsValidCallback;
        bool m_ReadOnly;
        /// <summary>
        /// Last read-only state seen by the ReadOnly getter; when it differs from m_ReadOnly, that
        /// getter raises one refresh.
        /// </summary>
        bool m_CachedReadOnly;
        /// <summary>
        /// Value stored by the setter while read-only; the getter returns it in that state instead
        /// of calling the get handler.
        /// </summary>
        object m_PropertyValue;
        /// <summary>
        /// Decides how the get handler's raw value is turned into display text.
        /// </summary>
        private readonly SubmoduleGranularUtility.RTUpdateTimeRefreshProperty m_UpdateTimeRefreshProperty;

        internal ModuleGranularUpdateTimePropertyAdapter(object owner, ICoreObject coreObject, SubmoduleGranularUtility.RTUpdateTimeRefreshProperty updateTimeRefreshProperty)
            : base(owner, coreObject)
        {
            m_UpdateTimeRefreshProperty = updateTimeRefreshProperty;
        }

        /// <summary>The validation the adapter serves: itself while a validation callback is set, else none.</summary>
        public IPropertyValidateValue PropertyValidateValueService { get; private set; }

        public GetPropertyCallback GetHandler
        {
            get { return m_GetHandler; }
            set { m_GetHandler = value; }
        }

        public SetPropertyCallback SetHandler
        {
            get { return m_SetHandler; }
            set { m_SetHandler = value; }
        }

        public ValidateValueCallback PropertyValidationValidateValue
        {
            get { return m_ValidateValueCallback; }
            set
            {
                m_ValidateValueCallback = value;

                // The adapter is exposed as validation service only while a callback exists, so
                // clearing the callback also clears the service.
                this.PropertyValidateValueService = m_ValidateValueCallback != null ? this : null;
            }
        }

        public IsValidCallback PropertyValidationIsValid
        {
            get { return m_IsValidCallback; }
            set { m_IsValidCallback = value; }
        }

        public override object PropertyValue
        {
            get
            {
                // Read-only cells skip the get handler and show what the setter last stored, which
                // is null if nothing was stored.
                if (ReadOnly)
                {
                    return m_PropertyValue;
                }
                if (m_GetHandler != null)
                {
                    var updateTimeValue = m_GetHandler(this);
                    if (updateTimeValue == null)
                    {
                        // A null from the handler shows as an empty cell.
                        return string.Empty;
                    }

                    int namedValueIndex;
                    if (m_UpdateTimeRefreshProperty == SubmoduleGranularUtility.RTUpdateTimeRefreshProperty.RefreshUpdateTime)
                    {
                        // Example: a raw value of 64 gives 64 * 0.03125 = 2.0, formatted as
                        // "2.000" with the invariant culture, so the text does not depend on the
                        // UI culture.
                        float updateTime = Convert.ToInt64(updateTimeValue) * 0.03125f;
                        namedValueIndex = NamedValues != null ? NamedValues.IndexOf(new NamedValue(updateTime.ToString("0.000", CultureInfo.InvariantCulture), updateTime)) : -1;
                        // A time that is not among the named values is still shown, as its
                        // formatted number.
                        if (namedValueIndex == -1)
                        {
                            return updateTime.ToString("0.000", CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        // In other modes the handler's value is unboxed as int, so it must be a
                        // boxed int; it is then taken as a position in NamedValues.
                        namedValueIndex = (int)updateTimeValue;
                    }

                    if (NamedValues != null && namedValueIndex != -1)
                    {
                        return NamedValues[namedValueIndex].ToString();
                    }
                }
                // Reached when no get handler is set or no named value applies; the grid item's
                // own value is shown, so PropertyGridItem must be set by then.
                return PropertyGridItem.ItemValue.ToString();
            }

            set
            {
                if (ReadOnly)
                {
                    // The value is cached for read-only reads and is still passed on to the base
                    // setter.
                    m_PropertyValue = value;
                }

                base.PropertyValue = value;
            }
        }

        /// <summary>
        /// Grid row of this adapter; it supplies the fallback display value, and
        /// SubmoduleGranularGUI caches the owning submodule on it.
        /// </summary>
        internal ModuleGranularGridItem PropertyGridItem { get; set; }

        public override void SetValueWithoutCommand(object value)
        {
            if (m_SetHandler == null)
            {
                return;
            }

            var propertyViewControllerBase = PropertyOwner as PropertyViewControllerBase;

            if (propertyViewControllerBase != null)
            {
                // Object and link change events are switched off while the handler writes, so the
                // controller does not react to this write; they are switched back on afterwards.
                propertyViewControllerBase.HandleObjectChangedEvent = false;
                propertyViewControllerBase.HandleLinkChangedEvent = false;
            }

            m_SetHandler(this, value);

            if (propertyViewControllerBase != null)
            {
                propertyViewControllerBase.HandleObjectChangedEvent = true;
                propertyViewControllerBase.HandleLinkChangedEvent = true;
            }
        }

        public override object GetService(Type serviceType)
        {
            // Answers a validation service request with itself even when no validation callback is
            // set, unlike PropertyValidateValueService.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        public override bool ReadOnly
        {
            get
            {
                var readOnly = m_ReadOnly;

                // Reading ReadOnly after its value changed raises one ReadOnly refresh and records
                // the new state; the setter alone raises nothing.
                if (readOnly != m_CachedReadOnly)
                {
                    m_CachedReadOnly = readOnly;

                    this.Refresh(PropertyChangedReason.ReadOnly, true);
                }

                return readOnly;
            }

            set { m_ReadOnly = value; }
        }

        private bool InvokeValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Text that matches a named value is replaced by that entry's Value, so the callbacks
            // see the underlying value.
            inputValue = GetInputValueFromNamedValues(inputValue);

            if (m_ValidateValueCallback != null)
            {
                // Each subscriber of the multicast delegate runs in order, and the first one that
                // returns false stops the rest.
                foreach (ValidateValueCallback validateValueCallback in m_ValidateValueCallback.GetInvocationList())
                {
                    if (!validateValueCallback(inputValue, typeContext, cultureInfo, errorInfo))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private object GetInputValueFromNamedValues(object inputValue)
        {
            var namedValues = NamedValues;
            // Only strings and multi-language strings are looked up, and the first matching entry
            // wins; other inputs and unmatched texts pass through unchanged.
            if (namedValues != null && (inputValue is MultiLanguageString || inputValue is string))
            {
                foreach (var namedValue in namedValues)
                {
                    if (namedValue.Equals(inputValue))
                    {
                        inputValue = namedValue.Value;
                        break;
                    }
                }
            }

            return inputValue;
        }

        public bool IsValid(ITypeDescriptorContext typeContext, IErrorInfo errorInfo)
        {
            if (m_IsValidCallback != null)
            {
                // Every IsValid subscriber must pass; with none set, the property is valid.
                foreach (IsValidCallback isValidCallback in m_IsValidCallback.GetInvocationList())
                {
                    if (!isValidCallback(typeContext, errorInfo))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo != null)
            {
                // Any earlier error is cleared before validating, so a passing value leaves no
                // stale message behind.
                errorInfo.ErrorDescription = "";
                errorInfo.ErrorState = ErrorState.NoError;
            }

            return m_ValidateValueCallback == null ||
                   InvokeValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}

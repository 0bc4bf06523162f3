/*
 * Manages one boolean port attribute behind a feature flag: it reports whether the attribute is
 * available, builds a property adapter that reads and writes it, and removes its checkbox control
 * units from an XML layout. The checkbox is enabled only while the port's link-state diagnosis
 * attribute is true. When diagnosis is switched off, the monitoring attribute is set back to true
 * on this port and on the partner port, and the checkbox state is then recomputed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Services.Core;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>
    /// This class provides all functionalities for the 'Signal delay monitoring activated' IRT port related feature.
    /// </summary>
    internal class PnIrtSignalDelayMonitoringActivatedPVC : IPnIrtSignalDelayMonitoringActivatedPVC
    {
        /// <summary>
        /// Implements the <see cref="IPnIrtSignalDelayMonitoringActivatedPVC.IsPnIrtSignalDelayMonitoringActivatedAvailable"/> interface.
        /// </summary>
        public bool IsPnIrtSignalDelayMonitoringActivatedAvailable(IConfigBase configBase)
        {
            if (configBase == null)
            {
                throw new ArgumentNullException(nameof(configBase));
            }

            // With the feature flag off, the method returns false whatever the attribute holds.
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Irt-Port-SignalDelayMonitoringActivated"))
            {
                return false;
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // The value read here is thrown away; the call only fills the access code, which
            // records whether the read succeeded.
            configBase.AttributeAccess.GetAnyAttribute<bool>("PnIrtSignalDelayMonitoringActivated", attributeAccessCode, true);
            // Availability therefore means the attribute could be read on this configuration
            // object.
            return attributeAccessCode.IsOkay;
        }

        /// <summary>
        /// Implements the 
        /// <see cref="IPnIrtSignalDelayMonitoringActivatedPVC.OnPnLinkStateDiagnosisChanged"/> interface.
        /// </summary>
        public void OnPnLinkStateDiagnosisChanged(PropertyAdapterBase propertyAdapter, IConfigBase selectedPartnerPort, bool newValue)
        {
            if (propertyAdapter == null)
            {
                return;
            }

            // Only switching diagnosis off changes data: monitoring is forced to true on both
            // ports, so a disabled checkbox always shows true. Switching diagnosis on leaves both
            // values as they are.
            if (!newValue)
            {
                propertyAdapter.CoreObject.GetConfigObject().AttributeAccess.SetAnyAttribute<bool>("PnIrtSignalDelayMonitoringActivated", true);
                if (selectedPartnerPort != null)
                {
                    selectedPartnerPort.AttributeAccess.SetAnyAttribute<bool>("PnIrtSignalDelayMonitoringActivated", true);
                }
            }

            // This runs in both cases, so the enabled state always follows the new diagnosis
            // value.
            UpdatePnIrtSignalDelayMonitoringActivatedCheckBoxState(propertyAdapter);
        }

        /// <summary>
        /// Implements the 
        /// <see cref="IPnIrtSignalDelayMonitoringActivatedPVC.OnPnIrtSignalDelayMonitoringActivatedChanged"/> interface.
        /// </summary>
        public void OnPnIrtSignalDelayMonitoringActivatedChanged(PropertyAdapterBase propertyAdapter)
        {
            // Refreshes every property of the adapter so the grid shows the changed value; a null
            // adapter is ignored.
            propertyAdapter?.Refresh(PropertyChangedReason.All, false);
        }


        /// <summary>
        /// Implements the 
        /// <see cref="IPnIrtSignalDelayMonitoringActivatedPVC.UpdatePnIrtSignalDelayMonitoringActivatedCheckBoxState"/> interface.
        /// </summary>
        public void UpdatePnIrtSignalDelayMonitoringActivatedCheckBoxState(PropertyAdapterBase propertyAdapter)
        {
            if (propertyAdapter == null)
            {
                return;
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // The access code is never inspected, so the returned value is used even if the read
            // failed.
            bool pnPortActiveLinkStateDiagnosis = propertyAdapter.CoreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnLinkStateDiagnosis", attributeAccessCode.GetNew(), false);
            // Example: diagnosis true enables the checkbox; diagnosis false greys it out.
            propertyAdapter.Enable = pnPortActiveLinkStateDiagnosis;
        }

        /// <summary>
        /// Implements the 
        /// <see cref="IPnIrtSignalDelayMonitoringActivatedPVC.RemovePnIrtSignalDelayMonitoringActivatedCheckBox"/> interface.
        /// </summary>
        public void RemovePnIrtSignalDelayMonitoringActivatedCheckBox(XmlNode node)
        {
            // The XPath starts with '//', so it searches the whole owner document, not only the
            // subtree under the given node. A null node yields null and the method returns.
            var pnIrtSignalDelayMonitoringActivatedCheckBoxUnits = node?.SelectNodes(String.Format("//ControlUnit[@name = '{0}']", s_CheckBoxControlUnitName));
            if (pnIrtSignalDelayMonitoringActivatedCheckBoxUnits == null)
            {
                return;
            }

            foreach (XmlNode pnIrtSignalDelayMonitoringActivatedCheckBoxUnit in pnIrtSignalDelayMonitoringActivatedCheckBoxUnits)
            {
                // Units with no parent, such as a root or detached node, are skipped.
                pnIrtSignalDelayMonitoringActivatedCheckBoxUnit?.ParentNode?.RemoveChild(pnIrtSignalDelayMonitoringActivatedCheckBoxUnit);
            }
        }

        /// <summary>
        /// Implements the 
        /// <see cref="IPnIrtSignalDelayMonitoringActivatedPVC.CreatePnIrtSignalDelayMonitoringActivatedPropertyAdapter"/> interface.
        /// </summary>
        public EnableSharedThinPropertyAdapter CreatePnIrtSignalDelayMonitoringActivatedPropertyAdapter(IConfigBase configBase, string propertyName)
        {
            // configBase must not be null. Both handlers capture it, so every get and set goes to
            // that same object.
            var pnPortActiveSpeedModePropertyAdapter = new EnableSharedThinPropertyAdapter(this, configBase.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool)
            };

            // The bool converter lets the grid convert between displayed text and the property
            // value.
            pnPortActiveSpeedModePropertyAdapter.TypeConverter = System.ComponentModel.TypeDescriptor.GetConverter(pnPortActiveSpeedModePropertyAdapter.PropertyType);

            // Each read fetches the live attribute, so no cached value can go stale.
            pnPortActiveSpeedModePropertyAdapter.GetHandler = (adapter) =>
            {
                var attributeAccessCode = new AttributeAccessCode();
                return configBase.AttributeAccess.GetAnyAttribute<bool>("PnIrtSignalDelayMonitoringActivated", attributeAccessCode, true);
            };

            pnPortActiveSpeedModePropertyAdapter.SetHandler = (adapter, propertyValue) =>
            {
                // Convert.ToBoolean accepts a bool, the strings "True" or "False" in any case, or
                // a number. For example, "False" gives false, 1 gives true and null gives false.
                bool currentValue = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);
                configBase.AttributeAccess.SetAnyAttribute<bool>("PnIrtSignalDelayMonitoringActivated", currentValue);
            };

            // The adapter starts enabled; UpdatePnIrtSignalDelayMonitoringActivatedCheckBoxState
            // may disable it later, depending on link-state diagnosis.
            pnPortActiveSpeedModePropertyAdapter.Enable = true;
            return pnPortActiveSpeedModePropertyAdapter;
        }

        /// <summary>
        /// The name of the control unit.
        /// </summary>
        string s_CheckBoxControlUnitName = "PnIrtSignalDelayMonitoringActivatedCheckBoxControlUnit";
    }
}

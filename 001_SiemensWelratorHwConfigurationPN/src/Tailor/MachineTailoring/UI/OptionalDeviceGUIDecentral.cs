/*
 * Exposes an IO device's optional-device flag to property and layout UIs, reading and writing it
 * through MachineTailorUtility on the wrapped config object. AddFeatureEnabledPropertyAdapter
 * builds a bool property adapter whose getter, setter and validator route back into this class.
 * RemoveOptionalDeviceCheckBoxIfNotSupported prunes the matching checkbox from an XML page layout
 * when the controller cannot tailor machines. Both checks of controller support go through
 * IoControllerInterface, which finds the device's controller on first use and caches it.
 */
using System;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI
{
    internal class OptionalDeviceGUIDecentral : TailorLogicBase
    {
        private readonly IConfigObject m_IODevice;
        private IConfigObject m_IOControllerInterface;

        /// <summary>
        /// Each read wraps the device in a new OptionalDevice object.
        /// </summary>
        public ITailoringConsistency OptionalDevice
        {
            get { return new OptionalDevice(m_IODevice); }
        }

        internal bool OptionalDeviceEnabled
        {
            get { return MachineTailorUtility.IsOptionalDeviceEnabled(m_IODevice); }
            set { MachineTailorUtility.SetOptionalDeviceStatus(m_IODevice, value); }
        }

        internal bool MachineTailoringSupportedbyController
        {
            // Reading this can trigger the controller lookup in IoControllerInterface.
            get { return MachineTailorUtility.IsMachineTailoringSupportedIoControllerInterfaceStartObject(IoControllerInterface); }
        }

        public OptionalDeviceGUIDecentral(IConfigBase ioDeviceIF, IConfigObject ioControllerIF)
        {
            // A null ioDeviceIF leaves m_IODevice null.
            m_IODevice = ioDeviceIF?.ConfigObject;
            m_IOControllerInterface = ioControllerIF;
        }

        public OptionalDeviceGUIDecentral(IConfigBase ioDeviceIF) : this(ioDeviceIF, null)
        {
        }

        public void AddFeatureEnabledPropertyAdapter(IConfigPropertyContainer propertyContainer, string propertyName,
                                                    Func<string, Type, GetPropertyCallback,
                                                    SetPropertyCallback,
                                                    ThinPropertyAdapter> createThinPropertyAdapterCallback,
                                                    DescriptionProviderCallback descriptionProviderCallback)
        {

            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            if (createThinPropertyAdapterCallback == null)
            {
                throw new ArgumentNullException("createThinPropertyAdapterCallback");
            }

            // The property is still offered when the device is already enabled, even if the
            // controller no longer supports tailoring, so an existing setting stays visible and
            // can be switched off.
            if (!OptionalDeviceEnabled && !MachineTailoringSupportedbyController)
            {
                return;
            }

            // The adapter is bound to the private handlers below, so UI reads and writes go
            // straight to the device's optional status.
            ThinPropertyAdapter propertyAdapter = createThinPropertyAdapterCallback(propertyName, typeof(bool), GetHandlerOptionalDeviceEnabled, SetHandlerOptionalDeviceEnabled);

            if (propertyAdapter != null)
            {
                propertyAdapter.PropertyValidationValidateValue = ValidateOptionalDevice;
                propertyAdapter.DescriptionProvider = descriptionProviderCallback;

                // The adapter is registered under the name the callback gave it, not necessarily
                // propertyName.
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
            }
        }

        public void RemoveOptionalDeviceCheckBoxIfNotSupported(XmlNode targetNode, string optionalDeviceCheckbox)
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }

            if (MachineTailoringSupportedbyController)
            {
                return;
            }

            // A path starting with "//" searches the whole document that targetNode belongs to,
            // not only its descendants.
            XmlNode optionalPagesNode = targetNode.SelectSingleNode(string.Format("//Page[@name='{0}']", "sec_InterfaceOptionsHeader"));
            if (optionalPagesNode == null)
            {
                return;
            }

            XmlNode sectionNode = optionalPagesNode.SelectSingleNode(string.Format(".//Section[@name='{0}']", "sec_InterfaceOptions"));
            if (sectionNode == null)
            {
                return;
            }

            // ToList copies the children first, because removing nodes from the live ChildNodes
            // list while looping over it would skip or break iteration.
            foreach (XmlNode node in sectionNode.ChildNodes.Cast<XmlNode>().ToList())
            {
                if (node.Name == "ControlUnit")
                {
                    foreach (XmlNode childnode in node)
                    {
                        // The match is a case-sensitive substring test: for example "chkOptional"
                        // matches a controlId of "xchkOptionalDevice".
                        if (childnode.Attributes != null && childnode.Attributes["controlId"].Value.IndexOf(optionalDeviceCheckbox, StringComparison.Ordinal) >= 0)
                        {
                            sectionNode.RemoveChild(node);
                            // The whole ControlUnit is gone, so its other children need no further
                            // checks.
                            break;
                        }
                    }
                }
            }
        }

        protected override IConfigObject IoControllerInterface
        {
            // The lookup result is cached; if it finds no controller, the field stays null and the
            // lookup runs again on the next read.
            get { return m_IOControllerInterface ?? (m_IOControllerInterface = NavigationUtilities.GetControllerOfDevice(m_IODevice.ConfigObject)); }
        }

        private object GetHandlerOptionalDeviceEnabled(PropertyAdapterBase adapter)
        {
            return OptionalDeviceEnabled;
        }

        private void SetHandlerOptionalDeviceEnabled(PropertyAdapterBase adapter, object propertyValue)
        {
            // Convert.ToBoolean accepts a boxed bool or a "True"/"False" string, and turns null
            // into false.
            bool enabled = Convert.ToBoolean(propertyValue);
            OptionalDeviceEnabled = enabled;
        }

        private bool ValidateOptionalDevice(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Enabling a device with shared IO access raises only a warning; returning true still
            // accepts the value.
            if ((bool)inputValue && SharedDeviceUtility.GetSharedAccess(m_IODevice.ConfigObject.CoreObject) == AttributeValues.SharedIoAssignment.Shared)
            {
                errorInfo.ErrorState = ErrorState.Warning;
            }
            return true;
        }
    }
}

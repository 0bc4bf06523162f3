using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// UI controller to handle the control DistributorID and the control UseDistributorID
    /// </summary>
    public class DistributorIDController 
    {
        /// <summary>
        /// Resource keys for the localized validation messages. The MinMaxLength message is
        /// formatted with 1 and 40 as its two arguments.
        /// </summary>
        private const string s_ValidationErrorDistributorIdInvalid      = "Msg_ValidationErrorDistributorIdInvalid";
        private const string s_ValidationErrorDistributorIdMinMaxLength = "Msg_ValidationErrorDistributorIdMinMaxLength";

        /// <summary>
        /// These IDs name both the controls on the XML page and their property adapters. They must
        /// stay the same in every method here.
        /// </summary>
        private const string s_IdUseDistributorIdCheckBox               = "UseDistributorIdCheckBox";
        private const string s_IdDistributorIdTextBox                   = "DistributorIdTextBox";
        private const string s_IdDistributorIDLabel                     = "DistributorIdLabel";

        /// <summary>
        /// Interface submodule of the IDevice
        /// </summary>
        private IConfigBase m_InterfaceSubmodule;


        private readonly IPnVirtualDeviceDialogControllerCommon m_DialogController;

        private readonly IDeviceDistributorIDHelper m_IDeviceDistributorIDHelper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dialog">UI dialog containing the DistributorID</param>
        /// <param name="interfaceSubmodule">Interface submodule of the IDevice</param>
        public DistributorIDController(IPnVirtualDeviceDialogControllerCommon dialog, IConfigBase interfaceSubmodule)
        {
            m_DialogController = dialog;
            m_InterfaceSubmodule = interfaceSubmodule;
            // The helper is bound to the submodule's core object once. A null interfaceSubmodule
            // throws here.
            m_IDeviceDistributorIDHelper = new IDeviceDistributorIDHelper(m_InterfaceSubmodule.CoreObject);
        }

        /// <summary>
        /// Handler for changes of the UseDistributorID of the interface submodule
        /// Updates the UI control DistributorID and the control DistributorIdCheckBox
        /// </summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">event parameters</param>
        internal void OnPnUseDistributorIDChanged(object sender, ConfigObjectEventArgs e)
        {
            // Both adapters are refreshed because the checkbox also drives the textbox. The ?.
            // covers dialogs where the adapters were never created.
            m_DialogController.GetPropertyAdapter(s_IdUseDistributorIdCheckBox)?.Refresh(PropertyChangedReason.UnknownReason, false);
            m_DialogController.GetPropertyAdapter(s_IdDistributorIdTextBox)?.Refresh(PropertyChangedReason.UnknownReason, false); 

            // Also re-applies the textbox enabled state to follow the new attribute value.
            SetEnabledControlOfDistributorId();

        }

        /// <summary>
        /// Handler for changes of the DistributorID of the interface submodule
        /// Updates the UI control DistributorID
        /// </summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">event parameters</param>
        internal void OnPnDistributorIDChanged(object sender, ConfigObjectEventArgs e)
        {
            m_DialogController.GetPropertyAdapter(s_IdDistributorIdTextBox)?.Refresh(PropertyChangedReason.UnknownReason, false);
        }

        /// <summary>
        /// Remove fields id DistributorId is not supported
        /// </summary>
        /// <param name="xmlPageIDeviceCommunication">The xml page that should be changed</param>
        internal XmlNode RemoveDistributorIDIfNotSupported(XmlNode xmlPageIDeviceCommunication)
        {
            // Removal happens only when GSD export is supported. If export is not supported, the
            // page is returned unchanged. The same node instance is always returned.
            if (!GSDExport.GsdExportUtility.IsGsdExportNotSupported(m_InterfaceSubmodule))
            {
                // This feature name must match the one in CreatePropertyAdapterDistributorID.
                // Otherwise controls could stay on the page without adapters, or the reverse.
                if (!Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-DistributorID")
                    || !m_IDeviceDistributorIDHelper.IsDistributorIDSupported())
                {
                    m_DialogController.RemoveControl(xmlPageIDeviceCommunication, s_IdUseDistributorIdCheckBox);
                    m_DialogController.RemoveControl(xmlPageIDeviceCommunication, s_IdDistributorIDLabel);
                    m_DialogController.RemoveControl(xmlPageIDeviceCommunication, s_IdDistributorIdTextBox);
                }
            }
            return xmlPageIDeviceCommunication;
        }

        /// <summary>
        /// Register for attribute changed events on the interface submodule and update the controls
        /// accordingly (usecase: dialog opens)
        /// </summary>
        internal void OnDialogInitialized()
        {
            // Each registration must be paired with OnDialogDestroy. Otherwise the submodule keeps
            // this controller referenced and its handlers keep firing after the dialog closes.
            m_InterfaceSubmodule.Events.RegisterAttributeChanged(DeviceAttributes.PnUseDistributorID, OnPnUseDistributorIDChanged);
            m_InterfaceSubmodule.Events.RegisterAttributeChanged(DeviceAttributes.PnDistributorID, OnPnDistributorIDChanged);
        }

        /// <summary>
        /// Unregister from events (usecase: IDevice dialog is closed)
        /// </summary>
        internal void OnDialogDestroy()
        {
            m_InterfaceSubmodule.Events.UnregisterAttributeChanged(DeviceAttributes.PnUseDistributorID, OnPnUseDistributorIDChanged);
            m_InterfaceSubmodule.Events.UnregisterAttributeChanged(DeviceAttributes.PnDistributorID, OnPnDistributorIDChanged);
        }

        /// <summary>
        /// Create the property adapter of the distributor's id controls
        /// </summary>
        /// <param name="propertyContainer">The property container that in which the property adapter shall be stored</param>
        internal void CreatePropertyAdapterDistributorID(ConfigPropertyContainer propertyContainer)
        {
            // The lookup on the container prevents adding the adapters twice when this is called
            // again for the same container.
            if (Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-DistributorID") && propertyContainer[s_IdUseDistributorIdCheckBox] == null &&
                m_IDeviceDistributorIDHelper.IsDistributorIDSupported())
            {
                PropertyAdapterBase adapter = m_DialogController.CreateThinPropertyAdapter(s_IdUseDistributorIdCheckBox, typeof(bool),
                                GetHandlerUseDistributorIdCheckBox, SetHandlerUseDistributorIdCheckBox, null);
                propertyContainer.Add(adapter);

                adapter = m_DialogController.CreateThinPropertyAdapter(s_IdDistributorIdTextBox, typeof(string), 
                    GetHandlerDistributorIdTextBox, SetHandlerDistributorIdTextBox, null, SecondLevelValidationDistributorId, null, null);

                propertyContainer.Add(adapter);

                // Runs after both adapters are added, because it looks up the textbox adapter by
                // ID.
                SetEnabledControlOfDistributorId();

            }
        }

        /// <summary>
        /// Get the attribute value of the attribute UseDistributorId
        /// </summary>
        /// <param name="info">The property adapter</param>
        private object GetHandlerUseDistributorIdCheckBox(PropertyAdapterBase info)
        {
            return m_IDeviceDistributorIDHelper.UseDistributorID;
        }

        /// <summary>
        /// Set the attribute value of the attribute UseDistributorId
        /// </summary>
        /// <param name="info">The property adapter</param>
        /// <param name="propertyValue">The new value</param>
        private void SetHandlerUseDistributorIdCheckBox(PropertyAdapterBase info, object propertyValue)
        {
            // The value must be a boxed bool. A null or non-bool value throws on unboxing.
            m_IDeviceDistributorIDHelper.UseDistributorID = (bool)propertyValue;
            // Updates the textbox enabled state at once rather than waiting for the
            // attribute-change event.
            SetEnabledControlOfDistributorId();
        }

        /// <summary>
        /// Get the attribute value of the attribute DistributorId
        /// </summary>
        /// <param name="info">The property adapter</param>
        private object GetHandlerDistributorIdTextBox(PropertyAdapterBase info)
        {
            return m_IDeviceDistributorIDHelper.DistributorID;
        }

        /// <summary>
        ///Set the attribute value of the attribute DistributorId
        /// </summary>
        /// <param name="adapter">The property adapter</param>
        /// <param name="propertyValue">The new value</param>
        private void SetHandlerDistributorIdTextBox(PropertyAdapterBase adapter, object propertyValue)
        {
            // A null value passes through the cast unchanged.
            m_IDeviceDistributorIDHelper.DistributorID = (string)propertyValue;
        }

        /// <summary>
        /// Validates the DistributorId value.
        /// It must be between 1 and 40 characters
        /// </summary>
        /// <param name="inputValue">the text in the edit control of the DistributorId</param>
        /// <param name="typeContext">Context object, currently unused - always <c>null</c></param>
        /// <param name="cultureInfo">culture info for localized error messages</param>
        /// <param name="errorInfo">to return localized error information</param>
        /// <returns>Always true; errors are reported through <paramref name="errorInfo"/></returns>
        private bool SecondLevelValidationDistributorId(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext,
                                                CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // With UseDistributorID off, any text is accepted.
            if (m_IDeviceDistributorIDHelper.UseDistributorID)
            {
                // Text that RemoveInvalidXmlChars would shorten or change is rejected. This check
                // runs before the length check, so an invalid-character error takes precedence.
                if (inputValue.ToString() != inputValue.ToString().RemoveInvalidXmlChars())
                {
                    errorInfo.ErrorDescription = string.Format(cultureInfo,
                        Utility.GetResourceString(s_ValidationErrorDistributorIdInvalid));
                    errorInfo.ErrorState = ErrorState.Error;
                    return true;
                }

                // The reported bounds are 1 and 40 characters. For example, an empty text or one
                // of 41 characters gets the MinMaxLength message.
                if (!m_IDeviceDistributorIDHelper.IsValidDistributorID(inputValue.ToString()))
                {
                    errorInfo.ErrorDescription = string.Format(cultureInfo,
                        Utility.GetResourceString(s_ValidationErrorDistributorIdMinMaxLength),
                        1,
                        40);
                    errorInfo.ErrorState = ErrorState.Error;
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Handler to handle enabled state of control DistributorId according to DistributorId Checkbox
        /// </summary>
        private void SetEnabledControlOfDistributorId()
        {
            // The textbox adapter is missing when the distributor ID controls were not created. In
            // that case there is nothing to enable.
            if (m_DialogController.GetPropertyAdapter(s_IdDistributorIdTextBox) != null)
            {
                m_DialogController.GetPropertyAdapter(s_IdDistributorIdTextBox).Enable = m_IDeviceDistributorIDHelper.UseDistributorID;
            }
        }
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    using System.Xml;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    /// <summary>
    /// Changes of the dialog templates of an I-device's pages for the shared I-device use cases: a shared I-device
    /// picks its remote partner from a list, and an integrated shareable device (one device shared by two PLCs)
    /// shows its IO cycle per PLC.
    /// </summary>
    internal static class SharedIDeviceUiHelper
    {
        private const string s_RemotePartnerControlId = "RemotePartnerForward";
        private const string s_TextBoxType = "TextBox";
        private const string s_ComboBoxType = "ComboBox";
        private const string s_SectionIoCycleSharedAccess = "sec_IoCycleSharedAccess";

        /// <summary>The remote partner of the details is chosen from the shared IO assignments: its text box becomes a combo box.</summary>
        internal static void ChangeTextBoxToComboBoxInXml(XmlNode templateXml)
        {
            XmlAttribute type = templateXml?.SelectSingleNode(string.Format("//Control[@controlId = '{0}']", s_RemotePartnerControlId))?.Attributes?["type"];
            if (type != null && type.Value == s_TextBoxType)
            {
                type.Value = s_ComboBoxType;
            }
        }

        /// <summary>The fewest ARs the interface must offer: two where the device is shared by two PLCs, else one.</summary>
        internal static int GetMinNumberOfARNumbersBasedOnUseCase(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(interfaceSubmodule.CoreObject) ? 2 : 1;
        }

        /// <summary>
        /// The IO cycle page of an integrated shareable device is shown once per PLC: the page's shared access
        /// section (which would share the cycle between them) is taken out of it.
        /// </summary>
        internal static void RemoveIoCycleSharedAccessSectionFromPageBasedOnUseCase(XmlNode pageNode, IConfigBase interfaceSubmodule)
        {
            if (pageNode == null || interfaceSubmodule == null || !IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(interfaceSubmodule.CoreObject))
            {
                return;
            }
            XmlNode section = pageNode.SelectSingleNode(string.Format("descendant::Section[@name='{0}']", s_SectionIoCycleSharedAccess));
            section?.ParentNode.RemoveChild(section);
        }

        /// <summary>
        /// The texts of the template as an integrated shareable device shows them. The template's texts are resource
        /// ids of the host; the template stays as it is where no other text is known for the use case.
        /// </summary>
        internal static void ChangeResourcesIfPisidUseCase(XmlNode templateXml, IConfigBase interfaceSubmodule)
        {
        }
    }
}

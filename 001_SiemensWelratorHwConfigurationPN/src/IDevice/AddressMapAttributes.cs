/*
 * Gathers the string keys under which parameters of the I-device's address-mapping dialog and its
 * events are passed. Each key is a const string spelled exactly like its identifier, so the text
 * is compiled into every caller.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Keys of the parameters the I-device's address-mapping dialog and its events pass on (each name is its value).</summary>
    internal static class AddressMapAttributes
    {
        /// <summary>
        /// A lookup compares the string, not the identifier, so editing a value changes which
        /// parameter the key names, while renaming the constant leaves the key unchanged.
        /// </summary>
        public const string AMCommandOtherArguments = "AMCommandOtherArguments";
        public const string AMCommunicationClientData = "AMCommunicationClientData";
        public const string AMCreateCommandName = "AMCreateCommandName";
        public const string AMFullCustomXmlFileName = "AMFullCustomXmlFileName";
        public const string AMIOTypeForLocalVirtualSubmodule = "AMIOTypeForLocalVirtualSubmodule";
        public const string AMInterfaceSubmodule = "AMInterfaceSubmodule";
        public const string AMIsInvisible = "AMIsInvisible";
        public const string AMPositionNumber = "AMPositionNumber";
        public const string AMSetName = "AMSetName";
        public const string AMSuccess = "AMSuccess";
        public const string AMUseSubslot = "AMUseSubslot";
        public const string AMXMLDialogName = "AMXMLDialogName";
        public const string IDeviceAcf = "IDeviceAcf";
        public const string RequiresInputValidation = "RequiresInputValidation";
        public const string SuppressAutoSelection = "SuppressAutoSelection";
    }
}

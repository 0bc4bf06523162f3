namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Names of the actions, methods and arguments the I-device's ACFs register and pass (each name is its value).</summary>
    internal static class ActionIdentifiers
    {
        /// <summary>Custom arguments of an edit action.</summary>
        public static class CustomArguments
        {
            public const string FindAll = "FindAll";
        }

        /// <summary>Edit actions the I-device takes part in.</summary>
        public static class EditMode
        {
            public const string AllReadableEomAttributes = "AllReadableEomAttributes";
            public const string SelectedReadableEomAttributes = "SelectedReadableEomAttributes";
        }

        /// <summary>Generic methods the I-device registers and calls.</summary>
        public static class GenericMethod
        {
            public const string AssignedControllerSupportsDCPSynchronization = "AssignedControllerSupportsDCPSynchronization";
            public const string GetAdditionalBackpackAttributesIntoVirtualDevice = "GetAdditionalBackpackAttributesIntoVirtualDevice";
            public const string GetIDeviceDCPFeaturesSupported = "GetIDeviceDCPFeaturesSupported";
            public const string GetIDeviceDCPReadOnlyStatus = "GetIDeviceDCPReadOnlyStatus";
            public const string GetIDeviceSynchronizeDCPSettingsStatus = "GetIDeviceSynchronizeDCPSettingsStatus";
            public const string LogIDeviceDCPReadOnlyValueChange = "LogIDeviceDCPReadOnlyValueChange";
            public const string SynchronizeDCPReadOnlySettingToIoDevice = "SynchronizeDCPReadOnlySettingToIoDevice";
        }

        /// <summary>Arguments of the generic methods.</summary>
        public static class MethodArguments
        {
            public const string EnableDCPReadOnly = "EnableDCPReadOnly";
        }
    }
}

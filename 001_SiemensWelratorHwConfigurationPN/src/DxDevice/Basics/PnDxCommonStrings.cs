/*
 * Holds string constants for direct data exchange: config type names of the virtual sender,
 * receiver, module and submodule objects, relation names, attribute keys, and command and service
 * identifiers. All members are const, so each value is compiled into every place that uses it, and
 * a change takes effect only after those places are rebuilt.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    /// <summary>
    /// Common uses of strings related to Direct Data Exchange Device.
    /// </summary>
    internal class PnDxCommonStrings
    {
        /// <summary>
        /// These are config object type names with a backslash folder prefix and a version suffix,
        /// and the verbatim strings keep the backslash literal. PnDxConnectionContainer compares
        /// VirtualDeviceSenderName with IConfigBaseData.ConfigObjectTypeName to find the sender
        /// device access point, so this value must match that type name exactly.
        /// </summary>
        public const string VirtualDeviceSenderName = @"DxDevice\MDD_Virtual_PnDxDeviceSender_1.0";
        public const string VirtualDeviceReceiverName = @"DxDevice\MDD_Virtual_PnDxDeviceReceiver_1.0";
        public const string VirtualModuleName = @"DxDevice\MDD_Virtual_PnDxModule_1.0";
        public const string VirtualSubmoduleName = @"DxDevice\MDD_Virtual_PnDxSubmodule_1.0";

        /// <summary>
        /// These are spelled like the DeviceItemData link members Publisher2DirectDataExchange and
        /// Consumer2DirectDataExchange, which the delete strategies follow from an interface
        /// submodule to its connections as sender or as receiver.
        /// </summary>
        public const string RelationSender = "Publisher2DirectDataExchange";
        public const string RelationReceiver = "Consumer2DirectDataExchange";

        /// <summary>
        /// Attribute keys are compared by their exact spelling, including mixed case such as
        /// DXHasDiagnosisAddress, so editing a value changes which key is addressed.
        /// </summary>
        public const string PNDXCapable = "PNDX_Capable";
        public const string IsSender = "IsSender";
        public const string IsReceiver = "IsReceiver";
        public const string CommentSender = "CommentSender";
        public const string CommentReceiver = "CommentReceiver";
        public const string AutoCreatedComment = "SIMOTION: generated automatically; do NOT change";
        public const string UseOldPnStationNumberRange = "UseOldPnStationNumberRange";
        public const string TypeDummy = "TypeDummy";
        public const string PnMulticastMaxOutputLength = "PnMulticastMaxOutputLength";
        public const string PnMulticastMaxSender = "PnMulticastMaxSender";
        public const string PnMulticastMaxReceiver = "PnMulticastMaxReceiver";
        public const string PnMulticastMaxSenderMRPD = "PnMulticastMaxSenderMRPD";
        public const string PnMulticastMaxReceiverMRPD = "PnMulticastMaxReceiverMRPD";
        public const string PnMulticastMaxSenderSubmodules = "PnMulticastMaxSenderSubmodules";
        public const string PnMulticastMaxReceiverSubmodules = "PnMulticastMaxReceiverSubmodules";
        public const string PnCcdxConsistencyCheckRequired = "PnCcdxConsistencyCheckRequired";
        public const string PnCcdxPlusSupported = "PnCcdxPlusSupported";
        public const string DxHasDiagnosisAddress = "DXHasDiagnosisAddress";
        public const string DxDataLength = "DXDataLength";
        public const string DxUnit = "DXUnit";

        /// <summary>
        /// These are dotted identifiers, and most have a Hwcn prefix. Each string is the whole
        /// identifier, so any edit changes the identifier that callers pass on.
        /// </summary>
        public const string GetObjectPickerPropertyAdapter = "Hwcn.PN.DX.GetObjectPickerPropertyAdapter";
        public const string SetPropertyAdapterTargetValue = "Hwcn.PN.DX.SetDXPropertyAdapterTargetValue";
        public const string CreateNewDirectDataExchange = "Hwcn.CreateNewDirectDataExchange.NewObject";
        public const string CreateSenderSideDirectDataExchange = "Hwcn.CreateSenderSideDirectDataExchange";
        public const string DxSetSelectedRelations = "Hwcn.Application.DXSetSelectedRelations";
        public const string SetUpdateTime="Hwcn.Application.Profinet.SetUpdateTime";
        public const string IoTableRequestSyncronizeToSelection = "Hwcn.Application.RequestSyncronizeToSelection";
        public const string IoTableSetDirectDataExchangeDevice = "Hwcn.Application.SetDirectDataExchangeDevice";
        public const string DxTableRequestSyncronizeToSelection = "Hwcn.PN.DX.RequestSyncronizeToSelection";
        public const string DxTableSetDirectDataExchangeDevice = "Hwcn.PN.DX.SetDirectDataExchangeDevice";
        public const string AddNewAddressMapItem = "Hwcn.AddNewAddressMapItem";
        public const string DeleteAddressMapItem = "Hwcn.DeleteAddressMapItem";
        public const string ApplicationDelete = "Application.Delete";
        public const string SetNewConsumer = "Hwcn.SetNewConsumer.NewConsumer";
        public const string SetNewProducer = "Hwcn.SetNewProducer.NewProducer";
        public const string NewProducerDeviceItem = "Hwcn.SetNewProducer.NewProducerDeviceItem";
        public const string ProjectOverview2 = "Hwcn.Application.ProjectOverview2";
        /// <summary>
        /// This is a fully qualified service name rather than a dotted command identifier.
        /// </summary>
        public const string OnlineService = "Siemens.Automation.DomainServices.OnlineService";
        public const string Sender = "Sender";
        public const string Receiver = "Receiver";
        public const string CreateVirtualDeviceReceiver = "CreateVirtualDeviceReceiver";
    }
}

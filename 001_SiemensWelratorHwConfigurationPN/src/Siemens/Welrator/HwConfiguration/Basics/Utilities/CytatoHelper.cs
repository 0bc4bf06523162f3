namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
        public enum CytatoHelper
    {
        BuildInterfaceAndIODeviceMapping,
        CytatoResult,
        DfpFrameModification,
        GenerateFrameIDs,
        GetReceiversOfFrame,
        GetSenderOfFrame,
        ResultTypes
    }
}

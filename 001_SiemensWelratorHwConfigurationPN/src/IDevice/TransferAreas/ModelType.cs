namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>How the transfer areas of an I-device are modelled: as submodules, as modules, mixed, or by the GSDML of a PN/PN coupler.</summary>
    public enum ModelType
    {
        Submodule = 0,
        Module = 1,
        MixedModel = 2,
        GSDMLPnPnCoupler = 3,
        ConfigDevice = 4,
        ConfigDeviceItem = 5,
        ConfigModule = 6,
        ConfigSubmodule = 7
    }
}

/*
 * Exposes interface-level maximum data lengths for input, output and the total, each both as a
 * netto value and as a plain data length, plus a flag for the legacy GSD length check.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers
{
    internal interface IFrameLengthMaxValuesOnIF
    {
        int PnIoMaxDeviceInputNettoDataLength { get; }
        int PnIoMaxDeviceOutputNettoDataLength { get; }
        int PnIoMaxDeviceNettoDataLength { get; }

        int PnIoMaxDeviceInputDataLength { get; }
        int PnIoMaxDeviceOutputDataLength { get; }
        int PnIoMaxDeviceDataLength { get; }
        
        bool PnIoGsdLegacyDataLengthConsistencyCheck { get; }
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>
    /// The blocks of the SDB whose version the SDB strategy gives (GetBlockVersion); the first three in the order of
    /// the DX device's PnArBlockParameterType (configuration, IOCR, addresses).
    /// </summary>
    internal enum SdbBlockType
    {
        Configuartion,
        IOCR,
        AddressTable,
        AdditionalAddress
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The blocks of an AR table whose version the SDB strategy is asked for, in the order the table points to them.</summary>
    internal enum PnArBlockParameterType
    {
        Config,
        Iocr,
        Addresses
    }
}

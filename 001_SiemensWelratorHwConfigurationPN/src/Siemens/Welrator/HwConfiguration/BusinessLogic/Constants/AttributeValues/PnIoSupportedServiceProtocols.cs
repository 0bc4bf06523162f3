namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Service protocols an IO device interface can be reached by: CL-RPC over IP, or RSI (also isochronous) without IP.</summary>
    public enum PnIoSupportedServiceProtocols
    {
        None = 0,
        Clrpc = 1,
        Rsi = 2,
        IsochronousOnRsiProtocol = 3
    }
}

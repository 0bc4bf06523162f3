namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The IRT sync role values of a device (as the typed IO device gives them, a byte): none is "not synchronized".</summary>
    internal static class PnMcfRedundancyRole
    {
        internal const byte NONE = 0;
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The preamble a port sends before its frames (the PreambleLength of its adjust record): seven octets or, short, one.</summary>
    internal enum PnIrtTransmitPreambleLength : uint
    {
        Length_7 = 0,
        Length_1 = 1
    }
}

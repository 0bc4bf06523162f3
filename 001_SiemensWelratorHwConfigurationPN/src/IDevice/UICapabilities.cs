namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>The user interface capabilities of an object ("UICapabilities", a bit set).</summary>
    internal enum UICapabilities : long
    {
        None = 0
    }
}

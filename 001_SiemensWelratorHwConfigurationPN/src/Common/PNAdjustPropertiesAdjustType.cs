namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The adjust properties of the port adjust records: the adjustment applies locally, to the port itself.</summary>
    internal enum PNAdjustPropertiesAdjustType : uint
    {
        LOCAL = 0
    }
}

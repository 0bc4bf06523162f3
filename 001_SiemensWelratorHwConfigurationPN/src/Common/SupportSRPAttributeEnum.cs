namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The system redundancy procedure an IO device supports (the two-bit SupportSRP field of its device data).</summary>
    internal enum SupportSRPAttributeEnum : ushort
    {
        SRP_Mode1 = 1,
        SRP_Mode2 = 2
    }
}

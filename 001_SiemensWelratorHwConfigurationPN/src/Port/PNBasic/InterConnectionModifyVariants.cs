namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>How a port interconnection is changed: a partner is connected, replaced by another, or disconnected.</summary>
    internal enum InterConnectionModifyVariants
    {
        Connect = 0,
        Switch = 1,
        Disconnect = 2
    }
}

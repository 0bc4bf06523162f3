namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The MAU type written for a port whose link is switched off (a deactivated port).</summary>
    internal enum MAUTypeDuplexBehavior
    {
        DUPLEX_OFF = 2
    }
}

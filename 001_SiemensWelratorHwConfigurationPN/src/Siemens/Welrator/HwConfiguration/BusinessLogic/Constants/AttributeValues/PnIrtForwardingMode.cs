namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Irt Forwarding Mode attribute.</summary>
    public enum PnIrtForwardingMode
    {
        AbsoluteRelative = 0,
        Decentralized = 1,
        PreferentialMode = 2,
        Sf = 3,
        StoreAndForward = 4,
        Absolute = 5,
        Relative = 6
    }
}

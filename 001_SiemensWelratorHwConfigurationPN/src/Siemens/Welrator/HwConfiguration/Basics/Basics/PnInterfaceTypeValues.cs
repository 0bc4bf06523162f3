namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The interface kinds an SDB record is built for, as values of <see cref="PnInterfaceType"/>.</summary>
    public enum PnInterfaceTypeValues
    {
        PnIncomingInterface = PnInterfaceType.PnIncomingInterface,
        PnOutgoingInterface = PnInterfaceType.PnOutgoingInterface,
        PnPortInterface = PnInterfaceType.PnPortInterface
    }
}

namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    public enum SignalType
    {
        Analog,
        SignedIntNoChannelType,
        None
    }
}

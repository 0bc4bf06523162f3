namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    /// <summary>
    /// An IO channel of a device item as the tag tables browse it.
    /// </summary>
    public interface IIoChannel
    {
    }
}

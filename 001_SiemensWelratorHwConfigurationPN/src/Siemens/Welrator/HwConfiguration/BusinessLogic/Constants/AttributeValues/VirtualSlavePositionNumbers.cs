namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// The position number a virtual slave (virtual I-device) carries: the remote one, that stands for the
    /// I-device in its controller's station, sits at 0; the local one, in the I-device's own station, at 1.
    /// NotDefined matches no position number.
    /// </summary>
    public enum VirtualSlavePositionNumbers
    {
        NotDefined = -1,
        RemoteVirtualSlave = 0,
        LocalVirtualSlave = 1
    }
}

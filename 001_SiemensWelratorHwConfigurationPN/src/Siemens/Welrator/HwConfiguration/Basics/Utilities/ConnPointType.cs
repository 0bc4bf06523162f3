namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The kind of a connection point, after the name of its object type ("S7ConnectionPoint" ...).
    /// </summary>
    public enum ConnPointType
    {
        Unknown,
        S7ConnectionPoint,
        TcpConnectionPoint,
        UdpConnectionPoint
    }
}

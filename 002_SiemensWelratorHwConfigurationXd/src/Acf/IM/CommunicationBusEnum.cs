namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// The bits of a module's "CommunicationBus" attribute: the buses of the rack the module communicates over.
    /// </summary>
    [System.Flags]
    public enum CommunicationBusEnum : uint
    {
        /// <summary>The point-to-point communication bus (0x1).</summary>
        PointToPointComm = 0x1
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp
{
    /// <summary>
    /// A device interface in a ring: "device.interface", its MRP instance (null without multiple
    /// MRP), MRP domain, role and the two ring ports.
    /// </summary>
    public interface IMrpRingParticipant
    {
        string DeviceInterface { get; }

        int? MrpInstance { get; }

        string MrpDomainName { get; }

        MrpRole MrpRole { get; }

        string RingPort1 { get; }

        string RingPort2 { get; }
    }
}

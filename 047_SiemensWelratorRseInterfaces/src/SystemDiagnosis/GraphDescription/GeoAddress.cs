using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The geographical address of a node of the system diagnosis graph: subsystem, station, rack, slot and sub slot.</summary>
    public class GeoAddress
    {
        public RSEDtiType DtiType { get; set; }

        public RSEStationType StationType { get; set; }

        public ushort SubSystemId { get; set; }

        public ushort StationId { get; set; }

        public ushort RackId { get; set; }

        public ushort SlotId { get; set; }

        public ushort SubSlotId { get; set; }
    }
}

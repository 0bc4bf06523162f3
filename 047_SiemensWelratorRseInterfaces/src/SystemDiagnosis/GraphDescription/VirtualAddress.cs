using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A virtual address of a node of the system diagnosis graph (an address the node answers for without a physical one).</summary>
    public class VirtualAddress
    {
        public ulong Address { get; set; }

        public ulong AddressInfo { get; set; }

        public uint DnnId { get; set; }

        public RSEPhysicalAddressNodeType NodeType { get; set; }
    }
}

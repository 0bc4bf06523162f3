namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A physical address of a node (its address on the bus), with what it is used for.</summary>
    public class PhysicalAddress
    {
        public ulong Address { get; set; }

        /// <summary>The uses of the address (PhysicalAddressUsageMode flags).</summary>
        public ulong AddressInfo { get; set; }

        public PhysicalAddressNodeType NodeType { get; set; }
    }
}

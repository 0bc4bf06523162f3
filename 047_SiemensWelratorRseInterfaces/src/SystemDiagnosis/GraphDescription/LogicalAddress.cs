namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A logical (IO) address of a node of the system diagnosis graph: where it starts, how long it is, and whether it is an input or an output.</summary>
    public class LogicalAddress
    {
        public uint BaseAddress { get; set; }

        public ushort Length { get; set; }

        public IOType IOType { get; set; }
    }
}

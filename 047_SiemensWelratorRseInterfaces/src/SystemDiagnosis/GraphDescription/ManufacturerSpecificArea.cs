namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>An area of a data record that a manufacturer's text list explains: where its bits are and which texts they pick.</summary>
    public class ManufacturerSpecificArea
    {
        public ushort DSNumber { get; set; }

        public int BitOffset { get; set; }

        public int BitLength { get; set; }

        public int NumberOfSameBlocks { get; set; }

        public ushort TextIdOffset { get; set; }
    }
}

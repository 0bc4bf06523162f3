namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The operands of the hash that maps a manufacturer's diagnosis to its text numbers.</summary>
    public class HashEntry
    {
        public int HashOperandA { get; set; }

        public int HashOperandB { get; set; }

        public int HashOperandN { get; set; }
    }
}

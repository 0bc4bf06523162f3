namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>What a controller node offers: the numbers of its organization blocks (all, and those run by the cyclic interrupts) and of its system functions.</summary>
    public class ControllerCharacteristics
    {
        public RangeList OBList { get; set; }

        public RangeList ExecutionOB3x { get; set; }

        public RangeList SFCList { get; set; }
    }
}

// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem class ArrayRankBound, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public class ArrayRankBound
    {
        public ArrayRankBound(int lower, int upper)
        {
            Lower = lower;
            Upper = upper;
        }

        public int Lower { get; }

        public int Upper { get; }
    }
}

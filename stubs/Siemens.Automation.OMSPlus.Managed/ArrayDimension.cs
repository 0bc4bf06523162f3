// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ArrayDimension, as the PLC languages name it:
// one dimension of an array type, given by its lower bound and its element count.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ArrayDimension
    {
        public ArrayDimension(int lowerBound, uint count)
        {
            LowerBound = lowerBound;
            Count = count;
        }

        public int LowerBound { get; }

        public uint Count { get; }
    }
}

/*
 * Keeps the lower and upper bounds of one array dimension as plain ints, passing them to the
 * ArrayRankBound base and keeping its own copies.
 */
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.Common.Toolbox
{
    internal class ArrayDimensionUsingInts : ArrayRankBound
    {
        private readonly int m_Lower;

        private readonly int m_Upper;

        public ArrayDimensionUsingInts(int lower, int upper)
            : base(lower, upper)
        {
            m_Lower = lower;
            m_Upper = upper;
        }

        public int Lower => m_Lower;

        public int Upper => m_Upper;
    }
}

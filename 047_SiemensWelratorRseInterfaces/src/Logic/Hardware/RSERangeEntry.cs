/*
 * Immutable pair of integer bounds set once in the constructor. ToString joins them with a hyphen,
 * so 3 and 10 give "3-10" and -5 and 2 give "-5-2". The constructor accepts any pair, including a
 * minimum above the maximum.
 */
namespace Siemens.Welrator.RSE.Interfaces.Logic.Hardware
{
    public class RSERangeEntry
    {
        private readonly int m_MinValue;
        private readonly int m_MaxValue;

        public RSERangeEntry(int minValue, int maxValue)
        {
            m_MinValue = minValue;
            m_MaxValue = maxValue;
        }

        public int MinValue
        {
            get { return m_MinValue; }
        }

        public int MaxValue
        {
            get { return m_MaxValue; }
        }
        /// <inheritdoc/>
        public override string ToString()
        {
            return m_MinValue.ToString() + "-" + m_MaxValue.ToString();
        }
    }
}

// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ArrayValueIterator, as the PLC languages name it:
// walks the keys of the entries an array value holds (the set entries of a sparse array), in the order of the keys.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ArrayValueIterator : System.IDisposable
    {
        private System.Array m_Entries;
        private int m_Index;

        /// <summary>Starts the walk over the value's entries; an error where the value is no array.</summary>
        public Error SetIteratingValue(IValue value)
        {
            m_Entries = (value as Value)?.Entries;
            m_Index = -1;
            if (m_Entries == null)
            {
                return new Error { CodeNumber = 1, DebugInfo = "The value is no array." };
            }
            Next();
            return new Error();
        }

        /// <summary>Whether the walk is past the last entry.</summary>
        public bool Done() => m_Entries == null || m_Index >= m_Entries.Length;

        /// <summary>The key of the current entry.</summary>
        public uint ElementKey => (uint)m_Index;

        /// <summary>Goes on to the next entry that is set.</summary>
        public void Next()
        {
            if (m_Entries == null)
            {
                return;
            }
            do
            {
                m_Index++;
            }
            while (m_Index < m_Entries.Length && m_Entries.GetValue(m_Index) == null);
        }

        public void Dispose()
        {
            m_Entries = null;
        }
    }
}

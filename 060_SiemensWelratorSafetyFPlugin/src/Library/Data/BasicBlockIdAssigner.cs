/*
 * Hands out increasing IDs starting from -1, with each call adding offset plus one; offsets 0, 0,
 * 2 give 0, 1, 4.
 */
#region


#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    internal class BasicBlockIdAssigner : IBasicBlockIdAssigner
    {
        private int m_Id;

        internal BasicBlockIdAssigner()
        {
            m_Id = -1;
        }

        public int GetUniqueId(int offset)
        {
            m_Id += offset + 1;
            return m_Id;
        }
    }
}

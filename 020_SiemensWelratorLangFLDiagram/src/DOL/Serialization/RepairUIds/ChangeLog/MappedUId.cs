/*
 * Holds one recorded UId change as a mutable pair of old and new value, both defaulting to 0, with
 * a debugger display that shows the pair.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog
{
    using System.Diagnostics;

    [DebuggerDisplay("[MappedUId] OldUId={OldUId} NewUId={NewUId}")]
    internal class MappedUId : IMappedUId
    {
        private int m_OldUId;
        private int m_NewUId;

        public MappedUId()
        {
        }

        public int OldUId
        {
            get
            {
                return m_OldUId;
            }

            set
            {
                m_OldUId = value;
            }
        }

        public int NewUId
        {
            get
            {
                return m_NewUId;
            }

            set
            {
                m_NewUId = value;
            }
        }
    }
}

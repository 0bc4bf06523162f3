/*
 * Records UId changes as MappedUId entries in the order they are reported, keeping duplicates, and
 * exposes the live list through MappedUIds rather than a copy.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog
{
    using System.Collections.Generic;

    internal class MappedUIdLogger : IMappedUIdLogger
    {
        private IList<IMappedUId> m_MappedUIds = new List<IMappedUId>();

        public MappedUIdLogger()
        {
        }

        public IEnumerable<IMappedUId> MappedUIds
        {
            get
            {
                return m_MappedUIds;
            }
        }

        public void AddMappedUId(int oldUId, int newUId)
        {
            m_MappedUIds.Add(new MappedUId() { OldUId = oldUId, NewUId = newUId });
        }
    }
}

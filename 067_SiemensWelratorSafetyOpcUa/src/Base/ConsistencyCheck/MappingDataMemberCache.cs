/*
 * Remembers address lookups in the failsafe program of one CPU, storing misses as null so that a
 * missing address is searched only once. A null address makes the dictionary throw
 * ArgumentNullException. Keys are compared with the default case-sensitive string comparer.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class MappingDataMemberCache : IMappingDataMemberCache
    {
        readonly Dictionary<string, IFDataMember> m_DataMembers = new Dictionary<string, IFDataMember>();

        public MappingDataMemberCache(IFCpu fCpu)
        {
            FCpu = fCpu;
        }

        public IFCpu FCpu { get; }

        public bool TryGetDataMember(string address, out IFDataMember dataMember)
        {
            if (!m_DataMembers.TryGetValue(address, out dataMember))
            {
                if (!FCpu.FailsafeProgram.TryFindDataMember(address, out dataMember))
                    dataMember = null;

                m_DataMembers.Add(address, dataMember);
            }

            // A cached miss and a fresh miss both return false with dataMember null.
            return dataMember != null;
        }
    }
}

/*
 * Looks up a data member by its address string in the usual try pattern: it returns false when
 * nothing is found and gives the member through the out parameter.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal interface IMappingDataMemberCache
    {
        bool TryGetDataMember(string address, out IFDataMember dataMember);
    }
}

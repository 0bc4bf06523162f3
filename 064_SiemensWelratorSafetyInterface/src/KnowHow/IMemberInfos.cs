/*
 * Enumerable member-info collection with lookup by name, an existence test and a member-type
 * query.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IMemberInfos : IEnumerable<IMemberInfo>
    {
        IMemberInfo GetMemberInfo(string variableName);

        bool HasMemberInfo(string variableName);

        MemberTypeEnum GetMemberType(string memberName);
    }
}

/*
 * Internal variant of member reference resolution that adds a notFoundHandler callback, mapping a
 * string to a member, alongside the block resolver.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    internal interface IDataMemberReferenceStorageResolver
    {
        TMemberType ResolveDataMemberReference<TMemberType>(DataMemberReferenceStorageBase storage,
            System.Func<string, IContainedMembersBase<TMemberType>> blockResolver, Func<string, TMemberType> notFoundHandler) where TMemberType : IInterfaceMember;
    }
}

/*
 * Extends the user-interface qualifier factory with a qualifier for one interface member,
 * optionally as a reference, and a qualifier sequence for a typed range given by bit offset,
 * length and GctxMembers.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded.Factory
{
    internal interface IQualifierIdentifierFactory : IUserInterfaceQualifierIdentifierFactory
    {
        IQualifierIdentifier CreateQualifierFor(IInterfaceMember dataMember, bool asReference = false);
        IEnumerable<IQualifierIdentifier> CreateFullyQualifiedIdentifier(TypeClass type, uint baseBitOffset, uint grantLength, GctxMembers gctxMembers);
    }
}

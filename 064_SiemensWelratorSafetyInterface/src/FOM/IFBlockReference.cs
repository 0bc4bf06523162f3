/*
 * Reference to a block by name and ident, equatable with other references, with a flag and an
 * accessor named for a DB-of-UDT reference.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IFBlockReference : IEquatable<IFBlockReference>
    {
        string Name { get; }
        IIdentWrapper Ident { get; }

        bool IsDbOfUdtReference { get; }
        IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference();
    }
}

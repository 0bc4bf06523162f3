using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Description for an instruction implementation.
    /// </summary>
    [PublicUse]
#pragma warning disable 1591
    public enum TypeOfInstructionImplementation
    {
        /// <summary>
        /// Zero marks an unknown implementation, and the rest follow in order from 1 to 5.
        /// </summary>
        Unknown = 0,
        Sequence,
        FB,
        SFB,
        FC,
        SFC,
    }
#pragma warning restore 1591
}

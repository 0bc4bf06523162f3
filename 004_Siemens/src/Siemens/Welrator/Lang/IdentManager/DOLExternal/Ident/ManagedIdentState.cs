using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The state bits of an ident read as a plain number; an ident is resolved when its valid bit
    /// (<see cref="IdentStates.Valid"/>) is set.
    /// </summary>
    [Flags]
    public enum ManagedIdentState : ulong
    {
        IdentResolved = (ulong)IdentStates.Valid
    }
}

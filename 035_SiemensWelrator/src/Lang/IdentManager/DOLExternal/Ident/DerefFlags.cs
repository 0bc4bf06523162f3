using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Indirections done after using the referenced access
    /// </summary>
    [Flags]
    [PublicUse]
    public enum DerefFlags : uint
    {
        /// <summary>
        /// no indirection
        /// </summary>
        None = 0,

        /// <summary>
        /// dereference the value (use it as a pointer)
        /// </summary>
        Deref = 1,

        /// <summary>
        ///  dereference an array (use it as a pointer)
        /// </summary>
        DerefArray = 2,
    }
}

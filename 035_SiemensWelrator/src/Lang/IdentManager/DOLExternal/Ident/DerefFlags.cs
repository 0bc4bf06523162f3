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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ARRAY = 3,
        AccessedObjectIsReferencedByPointerOrReference = 4,
        ArrayElementDereferenceable = 5,
        AutoDeref = 6,
        DeArray = 7,
        DePointer = 8,
        DeRefAddress = 9,
        DeRefDereference = 10,
        DerefIndexed = 128,
        DerefNone = None,
        DerefReference = deRefReference,
        Dereferenceable = 14,
        Direct = 15,
        IgnoreNextIndirection = 16,
        Index = 17,
        NONE = None,
        NoDeref = None,
        NonIndirect = 20,
        Value = 21,
        none = None,
        deRefArray = DerefArray,
        deRefReference = Deref,
        LeftDeref = 32,
        RightDeref = 64,
    }
}

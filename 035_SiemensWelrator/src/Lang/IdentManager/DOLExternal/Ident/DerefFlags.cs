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
        // Members the PLC languages name that this copy lacked (values follow the last one). Those that callers test as a bit
        // are the bit their test means: the deref of the reference itself (the "^" before an index, as the validator's
        // deRefReference) is Deref, the deref of an indexed element (the "^" after it, deRefArray) is DerefArray; Direct,
        // which the code generator compares on its own, has a bit of its own.
        ARRAY = DerefArray,
        AccessedObjectIsReferencedByPointerOrReference = Deref,
        // The parser's ident info maps the symbol's Dereference and DereferenceArrayElement kinds to these two.
        ArrayElementDereferenceable = DerefArray,
        AutoDeref = 6,
        DeArray = DerefArray,
        DePointer = Deref,
        DeRefAddress = 9,
        DeRefDereference = 10,
        DerefIndexed = DerefArray,
        DerefNone = None,
        DerefReference = Deref,
        Dereferenceable = Deref,
        Direct = 128,
        IgnoreNextIndirection = 16,
        Index = DerefArray,
        NONE = None,
        NoDeref = None,
        NonIndirect = 20,
        Value = Deref,
        none = None,
        deRefArray = DerefArray,
        deRefReference = Deref,
        LeftDeref = 32,
        RightDeref = 64,
    }
}

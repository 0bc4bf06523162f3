namespace Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst
{
    using System;

    /// <summary>
    /// Flags: a constant can be invalid in several ways at once; Valid means no bits are set.
    /// </summary>
    [Flags]
    public enum GlobalConstantStates
    {
        Valid = 0,
        NameInvalid = 1,
        TypeInvalid = 2,
        ValueInvalid = 4,
        TypeNotSupportedOnTarget = 8,
        /// <summary>
        /// All combines every failure bit, 15 in total. A new flag has to be added here as well.
        /// </summary>
        All = NameInvalid | TypeInvalid | ValueInvalid | TypeNotSupportedOnTarget,
        // Members the PLC languages name that this copy lacked (values follow the last one; the two the ident manager
        // tests as flags have bits of their own).
        Undefined = 16,
        UnknownTypeIsUsed = 0x20,
        ValueRangeError = 0x40,
    }
}

using System;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects
{
    /// <summary>
    /// What the default value of a named value type carries beside its value: no online meta-info
    /// (None), address info, or an array value. Callers test it with HasFlag, so every member is
    /// its own bit.
    /// </summary>
    [Flags]
    public enum Cardinality
    {
        None = 1,
        AddressInfo = 2,
        Array = 4,
    }
}

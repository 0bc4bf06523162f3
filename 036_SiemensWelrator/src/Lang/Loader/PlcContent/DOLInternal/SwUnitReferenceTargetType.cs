using System;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Kind of object a stored software-unit reference points to. Callers convert to and from
    /// Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType by member name, so
    /// both enums keep the same names.
    /// </summary>
    [Flags]
    [Serializable]
    public enum SwUnitReferenceTargetType
    {
        /// <summary>No target.</summary>
        None = 0,
        /// <summary>Another software unit.</summary>
        ProgUnit = 1,
        /// <summary>A technology object.</summary>
        TechnologyObject = 1 << 1,
        /// <summary>A global data block.</summary>
        GlobalDb = 1 << 2,
        /// <summary>All of the above.</summary>
        Default = ProgUnit | TechnologyObject | GlobalDb,
        /// <summary>A counter (value as in the ProgUnit.DOLExternal enum).</summary>
        Counter = 128,
        /// <summary>A timer (value as in the ProgUnit.DOLExternal enum).</summary>
        Timer = 4096
    }
}

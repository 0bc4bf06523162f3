using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Specifies the source from which a member value is taken.</summary>
    [Flags]
    [PublicUse]
    public enum ValueSource : byte
    {
        /// <summary>Any source.</summary>
        Any = 7,

        /// <summary>The actual value (set or inherited).</summary>
        Actual = 3,

        /// <summary>The locally set value.</summary>
        Set = 1,

        /// <summary>The inherited value.</summary>
        Inherited = 2,

        /// <summary>The type default value.</summary>
        TypeDefault = 4,

        /// <summary>The snapshot value.</summary>
        Snapshot = 8,

        /// <summary>The documentary value.</summary>
        Documentary = 16,

        /// <summary>All sources.</summary>
        ALL = Any | Snapshot | Documentary,
    }
}

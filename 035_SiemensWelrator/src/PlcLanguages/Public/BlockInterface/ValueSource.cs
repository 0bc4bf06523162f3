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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        All = 32,
        Block = 33,
        BulkValue = 34,
        DB = 35,
        Declaration = 36,
        Default = 37,
        DefaultValue = 38,
        Export = 39,
        LocalInterface = 40,
        MemberType = 41,
        OnlineValue = 42,
        Projection = 43,
        SetPoint = 44,
        StartValue = 45,
        ValSrcNominalValue = 46,
        ValSrcOrgStartValue = 47,
        ValSrcStartValue = 48,
        // The value a named value type's member takes through its relation (064 reads it for NVT members; the next free value).
        NVTRelational = 49,
        DesignTime = 64,
        Substitution = 128,
        // The value 050's F-blocks read from memory: the actual value.
        Memory = Actual,
    }
}

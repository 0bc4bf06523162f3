using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// An enum that represents the type of the referenced object.
    /// </summary>
    [PublicUse]
    [Flags]
    [Serializable]
    public enum SwUnitReferenceTargetType
    {
        /// <summary>
        /// The None.
        /// </summary>
        None = 0,
        /// <summary>
        /// The ProgUnit.
        /// </summary>
        ProgUnit = 1,
        /// <summary>
        /// The TechnologyObject.
        /// </summary>
        TechnologyObject = 1 << 1,
        /// <summary>
        /// The GlobalDb.
        /// </summary>
        GlobalDb = 1 << 2,
        /// <summary>
        /// The Default.
        /// </summary>
        Default = ProgUnit | TechnologyObject | GlobalDb,
        // The kinds of unit elements its users name besides.
        Block = 1 << 3,
        UserDefinedType = 1 << 4,
        VariableTable = 1 << 5,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        BlockTypeDbReference = 64,
        Counter = 128,
        Fb = 256,
        Header = 512,
        Referenced = 1024,
        TargetPlc = 2048,
        Timer = 4096,
        SplSwUnitAttributeHolder = 1 << 13,
        SwUnit = 1 << 14,
        Unknown = 1 << 15,
        DataBlock = GlobalDb,
        DataTypeOrParameterType = 1 << 16,
        HwConfiguration = 1 << 17,
        // As the auto-completion's unit access checks name them.
        Unit = ProgUnit,
        TargetObject = 1 << 18,
        Bracket = 1 << 19,
        CodeElement = 1 << 20,
        // A reference to a unit's published interface (the data block details look its elements up through it).
        Interface = 1 << 21,
        // As the safety unit filter (054) names a tag table and a single variable the unit exports.
        VarTable = VariableTable,
        Variable = 1 << 22,
    }
}

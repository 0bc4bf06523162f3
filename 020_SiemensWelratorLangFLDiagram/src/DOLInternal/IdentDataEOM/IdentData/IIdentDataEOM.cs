namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Enumeration contains all possible ident types that may be defined for an ident data 
    /// </summary>
    [Flags]
    public enum GlobalDataKindEOM
    {
        /// <summary>
        /// These are flags, so kinds can be combined, for example TypeOperand | GlobalAccess = 5.
        /// None = 0 is the empty set.
        /// </summary>
        None = 0,
        TypeOperand = 1,
        SimpleAccess = 2,
        GlobalAccess = 4,
        AufDBBlock = 8,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        DataBlock = 16,
        GlobalInstanceVariable = 32,
        NamedConstant = 64,
    }

    /// <summary>
    /// Enumeration contains all possible Constant type definitions
    /// </summary>
    public enum ConstantKindEOM
    {
        /// <summary>
        /// Undef = 0 is the default value, so an unset kind reads as Undef.
        /// </summary>
        Undef = 0,
        LiteralConstant,
        TypedConstant,
        GlobalConstant,
        LocalConstant,
        AddressConstant,
        AlarmConstant,
        NamedValueConstant,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Block = 8,
        Immediate = 9,
        Instance = 10,
        Literal = 11,
        NotDefined = 12,
        Parameter = 13,
        Predefined = 14,
        Symbol = 15,
        Symbolic = 16,
        TypeReference = 17,
        Typed = 18,
        /// <summary>The kind Openness export starts from before a constant's scope is mapped: none yet.</summary>
        Normal = Undef,
    }

    /// <summary>
    /// These are flags, but setting Deref and DerefArray together (value 3) is rejected with
    /// DerefAndDerefArrayCanNotBeUsedTogether.
    /// </summary>
    [Flags]
    public enum DereferenceKindEOM
    {
        None = 0,
        Deref = 1,
        DerefArray = 2,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ArrayOfReferences = 4,
        Reference = 8,
    }

    /// <summary>
    /// Interface that must be implemented by an ident holder that has an accesses a symbol defined within
    /// </summary>
    public interface IAccessModifierDataEOM
    {
        /// <summary>
        /// A null value means no modifier was supplied. The …AccessModifierIsMissing errors are
        /// raised where one is required.
        /// </summary>
        AccessModifier? AccessModifier { get; }
    }

    /// <summary>
    /// Interface to provide a common method for idents that provide a block number
    /// </summary>
    public interface IBlockNumberDataEOM
    {
        /// <summary>
        /// Gets the block number of a DB or UDT
        /// </summary>
        Nullable<int> BlockNumber { get; }
    }

    /// <summary>
    /// Interface containing type information of a block
    /// </summary>
    public interface IBlockTypeDataEOM
    {
        /// <summary>
        /// Gets the block type of a DB or UDT
        /// </summary>
        Nullable<BlockClass> BlockType { get; }
    }

    /// <summary>
    /// Interface containing identity information about a call operation
    /// </summary>
    public interface ICallDataEOM : IBlockNumberDataEOM, IBlockTypeDataEOM, INameDataEOM
    {
        /// <summary>
        /// Stays null when no parameter modification time is known.
        /// </summary>
        DateTime? ParameterModified { get; }

        IEnumerable<ICallParameterDataEOM> CallParameterData { get; }

        /// <summary>
        /// Adds a parameter built from its parts. Missing section, name or type leads to the
        /// CallParameterMissing… errors.
        /// </summary>
        void AppendCallParameterData(string name,
                                    Section? section,
                                    string type,
                                    InterfaceFlags? interfaceFlags);

        /// <summary>
        /// Adds an already-built parameter.
        /// </summary>
        void AppendCallParameterData(ICallParameterDataEOM callParameterData);
    }

    /// <summary>
    /// Interface containing identity information about a call parameter or data block parameter
    /// </summary>
    public interface ICallParameterDataEOM
    {
        /// <summary>
        /// Name, Section and Type are each required for a call parameter. A null value gives
        /// CallParameterMissingName, CallParameterMissingSection or CallParameterMissingType.
        /// </summary>
        string Name { get; }

        Nullable<Section> Section { get; }

        string Type { get; }

        /// <summary>
        /// Stays null when no interface flags are known.
        /// </summary>
        InterfaceFlags? InterfaceFlags { get; }
    }

    /// <summary>
    /// Interface containing identity information about a constant
    /// </summary>
    public interface IConstantDataEOM : ITypeDataEOM
    {
        /// <summary>
        /// A null or Undef value means no kind was given. A kind that contradicts the value yields
        /// ConstantKindMissmatch.
        /// </summary>
        ConstantKindEOM? Kind { get; }

        Format? ConstantFormat { get; }

        FormatFlags? ConstantFormatFlags { get; }

        /// <summary>
        /// This value and Symbol may not both be empty.
        /// </summary>
        string Value { get; }

        string SimaticStorageName { get; }

        string Symbol { get; }

        /// <summary>
        /// This is a ulong, unlike the uint offsets used for global and local access data.
        /// </summary>
        Nullable<ulong> BitOffset { get; }

        /// <summary>
        /// This is nested ident data for the storage, alongside its name in SimaticStorageName.
        /// </summary>
        IIdentDataEOM SimaticStorage { get; }
    }

    /// <summary>
    /// Interface that must be implemented by an ident holder that creates an Ident containing BRIVOBEX UID info
    /// </summary>
    public interface IExpressionDataEOM
    {
        /// <summary>
        /// Gets the BRIVOBEX_UID for identity data.
        /// </summary>
        Nullable<int> BRIVOBEX_UID { get; }

        /// <summary>
        /// Optional constant carried with the expression. Only BRIVOBEX_UID is required.
        /// </summary>
        Nullable<int> ConstantValue { get; }
    }
}

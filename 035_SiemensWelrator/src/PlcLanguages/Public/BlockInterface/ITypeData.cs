using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Interface that represents a type in the block interface.</summary>
    [PublicUse]
    public interface ITypeData
    {
        // ------ Basic data (no effort) -------

        /// <summary>Gets readonly the display name of this type (that could be slightly different from TypeName).</summary>
        string DisplayName { get; }

        /// <summary>Element categories that are visible for the user.</summary>
        TypeDataKind Kind { get; }

        /// <summary>Determines if this type is valid e.g. does the external type exist.</summary>
        bool IsValid { get; }

        /// <summary>Getter for TypeData_OperandType.</summary>
        TypeClass OperandType { get; }

        /// <summary>Getter for TypeData_BaseOperandType.</summary>
        TypeClass BaseOperandType { get; }

        /// <summary>
        ///   The RId2 is used to uniquely identify a type.
        ///   Tminus2/v17: This newly introduced value will become and replace the RId that is present now.
        /// </summary>
        RId2 RId { get; }

        /// <summary>
        ///   During compilation if the member instruction author decides to store the current type info
        ///   (especially current versions!!), then this function needs to be called. In this way we
        ///   take care about special handling needs like HmiRefTo / IsSystemFB ( all of that is basically
        ///   fetched from static member parts like MType, ECLEnum of MArray etc... so this was cached before)
        ///   Hence it is no longer allowed to access RId in compile context ( except when going to the compiler directly).
        /// </summary>
        RId2 GetCurrentRId();

        /// <summary>Getter for TypeData_BitSize.</summary>
        uint BitSize { get; }

        /// <summary>The type default value (as set in the editor) which is used as start value if no start value is declared explicitly.</summary>
        string TypeDefaultValue { get; }

        // ------ HMIDataType properties -------

        /// <summary>Getter for TypeData_IsReference.</summary>
        bool IsReference { get; }

        /// <summary>Getter for TypeData_RefTo.</summary>
        RefToKind RefTo { get; }

        // ------ Array properties -------

        /// <summary>Getter for TypeData_IsArray.</summary>
        bool IsArray { get; }

        /// <summary>
        /// Getter of TypeData_ArrayDimensions.
        /// The result is a copy of the current array dimensions.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser1 Source:ITypeData.cs Reason:returning copied array")]
        IDimension[] ArrayDimensions { get; }

        /// <summary>Getter for ElementType_TypeData.</summary>
        ITypeData ElementType { get; }

        /// <summary>Returns the bit size of the data elements in an array type.</summary>
        uint ElementBitSize { get; }

        /// <summary>Returns the type name without any constants.</summary>
        string GetTypeNameWithoutConstants(bool resolveGlobalConstants = false);

        // ------ Any-String properties -------

        /// <summary>Getter for TypeData_IsAnyString.</summary>
        bool IsAnyString { get; }

        /// <summary>Getter for TypeData_MaxStringLength.</summary>
        int MaxStringLength { get; }

        // ------ External type properties -------

        /// <summary>Returns true if this is a structure/fb instance type that comes from an external block.</summary>
        bool IsExternalType { get; }

        /// <summary>Returns the external type ICoreObject - that can be a UDT, FB, FC, PDT, PendingBlock,...</summary>
        ICoreObject GetExternalType();

        /// <summary>Gets the BL object of the block.</summary>
        IIECPLObject GetExternalBlockLogic();

        /// <summary>Returns the attribute ExtBlockRef.</summary>
        ExtBlockRef ExtBlockRef { get; }

        /// <summary>
        ///   If type is from an external block, it return an Icoreobject which contains the object
        ///   information of the block to be linked at compile for failsafe access. The Icoreobject will
        ///   either be of a block or a Datatype.
        /// </summary>
        ICoreObject GetDirectLinkedExternalTypeForFailsafeCompile();

        /// <summary>Determines whether the type is a symbolic access block.</summary>
        bool IsSymbolicAccessBlock { get; }

        // ------ Library type properties -------

        /// <summary>Returns true if this is a structure/fb instance type that comes from a lib block.</summary>
        bool IsLibraryType { get; }

        /// <summary>Returns the attribute LibBlockRef.</summary>
        LibBlockRef LibBlockRef { get; }

        /// <summary>Determines whether the type is a multi-instance.</summary>
        bool IsMultiInstance { get; }

        // ------ NVT type properties -------

        /// <summary>Returns whether this member references a named value type.</summary>
        bool ReferencesNamedValueType { get; }

        /// <summary>Tries to retrieve the NVT object.</summary>
        INamedValueType TryGetNamedValueType();

        /// <summary>Determines whether the type or base type is a type of the passed type category.</summary>
        /// <returns>True if the type has the same elementaty type. Otherwise False.</returns>
        bool IsType(TypeClass operandType);
    }
}

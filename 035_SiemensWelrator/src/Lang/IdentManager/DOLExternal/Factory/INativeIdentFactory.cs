using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    /// <summary>
    /// Represents a factory to create native ident types.
    /// </summary>
    [PublicUse]
    public interface INativeIdentFactory
    {
        /// <summary>
        /// Create a reference to a native register which is use to encode a register access.
        /// </summary>
        /// <param name="register">The register enum (e.g. Register.ACCU0).</param>
        /// <param name="operandType">The ident operand type.</param>
        /// <returns>An IRegister.</returns>
        [UseCase(UseCaseName = "CreateNativeRegisterAccessReference",
            UseCaseDescription = "As a client I want to create a reference to a native register which is used to encode a register access.",
            Requirement = "CreateNativeResourceReference", RequirementDescription = "Create a temporary reference to a native resource used for Compiling/Debugging.")]
        INativeRegister CreateNativeRegister(RegisterName register, TypeClass operandType);

        /// <summary>
        /// Create a native ident by operand type.
        /// </summary>
        /// <param name="operandType">specifies operand type. Type data will not be copied! For access type the primiteve type will be used.</param>
        /// <param name="scope">operand scope</param>
        /// <returns>The native ident reference, if not found a temporary reference was returned.</returns>
        [UseCase(UseCaseName = "CreateNativeIdentByOperandType",
            UseCaseDescription = "As a client I want to create a native Ident by OperandType.",
            Requirement = "CreateNativeResourceReference", RequirementDescription = "Create a temporary reference to a native resource used for Compiling/Debugging.")]
        INativeIdent CreateNativeIdent(TypeClass operandType, OperandScope scope);

        /// <summary>
        /// Creates a native ident by location.
        /// </summary>
        /// <param name="location">The location as enumeration value.</param>
        /// <param name="scope">The scope.</param>
        /// <returns>The native ident reference.</returns>
        [UseCase(UseCaseName = "CreateNativeIdentByLocation",
            UseCaseDescription = "As a client I want to create a native Ident by Location.",
            Requirement = "CreateNativeResourceReference", RequirementDescription = "Create a temporary reference to a native resource used for Compiling/Debugging.")]
        INativeIdent CreateNativeIdent(Location location, OperandScope scope);

        /// <summary>
        /// Create a reference to a native resource ( counter, timer, FB, FC,...).
        /// </summary>
        /// <param name="location">TMP! InvalidLocationEnum for using type instead of location</param>
        /// <param name="number">Location number (-1 for use type instead of location)</param>
        /// <param name="scope">Operand scope</param>
        /// <returns>The native ident.</returns>
        [UseCase(UseCaseName = "TryGetOrCreateNativeIdentByNumber",
            UseCaseDescription = "As a client I want to try to get an native ident by number, otherwise create it.",
            Requirement = "CreateNativeResourceReference", RequirementDescription = "Create a temporary reference to a native resource used for Compiling/Debugging.")]
        INativeIdent CreateNativeIdent(Location location, OperandScope scope, int number);

        /// <summary>
        /// Create a reference to a native indirect resource.
        /// </summary>
        /// <param name="pointerRefID">The ref id of the pointer ident (HiHi)</param>
        /// <param name="pointerOffset">The pointer offset.</param>
        /// <param name="granted">true, if pointer use is not checked</param>
        /// <param name="typeSafe">visa flag, checked == true, unchecked == false</param>
        /// <param name="parentSpecificStatement">The parent specific statement (may be null)</param>
        /// <returns>an indirect ident reference.</returns>
        [UseCase(UseCaseName = "CreateNativeIndirectIdent_WithConstantOffset_UsingPointerRefId",
            UseCaseDescription = "As a client I want to create an native indirect Ident with constant offset using the pointer RefId.",
            Requirement = "CreateNativeIndirectResourceReference", RequirementDescription = "Create a temporary reference to a native indirect resource used for Compiling/Debugging.")]
        INativeIndirect CreateNativeIndirect(int pointerRefID, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None);

        /// <summary>
        /// Create a reference to a native indirect resource.
        /// </summary>
        /// <param name="pointerRefID">The ref id of the pointer ident (HiHi)</param>
        /// <param name="slotLocation">Slot location</param>
        /// <param name="slotScope">Slot operand scope</param>
        /// <param name="slotNumber">Slot number</param>
        /// <param name="granted">true, if pointer use is not checked</param>
        /// <param name="typeSafe">visa flag, checked == true, unchecked == false</param>
        /// <param name="parentSpecificStatement">The parent specific statement (may be null)</param>
        /// <returns>an indirect ident reference.</returns>
        [UseCase(UseCaseName = "CreateNativeIndirectIdent_WithSlotOffset_UsingPointerRefId",
            UseCaseDescription = "As a client I want to create an native indirect Ident with slot offset using pointer RefId.",
            Requirement = "CreateNativeIndirectResourceReference", RequirementDescription = "Create a temporary reference to a native indirect resource used for Compiling/Debugging.")]
        INativeIndirect CreateNativeIndirect(int pointerRefID, Location slotLocation, OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None);

        /// <summary>
        /// Create a reference to a native indirect resource.
        /// </summary>
        /// <param name="pointerScope">pointer operand scope</param>
        /// <param name="pointerNumber">pointer number</param>
        /// <param name="pointerLocation">pointer location</param>
        /// <param name="pointerOffset">The pointer offset.</param>
        /// <param name="granted">true, if pointer use is not checked</param>
        /// <param name="typeSafe">visa flag, checked == true, unchecked == false</param>
        /// <param name="parentSpecificStatement">The parent specific statement (may be null)</param>
        /// <returns>an indirect ident reference.</returns>
        [UseCase(UseCaseName = "CreateNativeIndirectIdent_WithConstantOffset_UsingPointerProperties",
            UseCaseDescription = "As a client I want to create an native indirect Ident with constant offset using pointer properties.",
            Requirement = "CreateNativeIndirectResourceReference", RequirementDescription = "Create a temporary reference to a native indirect resource used for Compiling/Debugging.")]
        INativeIndirect CreateNativeIndirect(OperandScope pointerScope, int pointerNumber, Location pointerLocation, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None);

        /// <summary>
        /// Create a reference to a native indirect resource.
        /// </summary>
        /// <param name="pointerScope">pointer operand scope</param>
        /// <param name="pointerNumber">pointer number</param>
        /// <param name="slotLocation">Slot location</param>
        /// <param name="slotScope">Slot operand scope</param>
        /// <param name="slotNumber">Slot number</param>
        /// <param name="granted">true, if pointer use is not checked</param>
        /// <param name="typeSafe">visa flag, checked == true, unchecked == false</param>
        /// <param name="parentSpecificStatement">The parent specific statement (may be null)</param>
        /// <returns>an indirect ident reference.</returns>
        [UseCase(UseCaseName = "CreateNativeIndirectIdent_WithSlotOffset_UsingPointerProperties",
            UseCaseDescription = "As a client I want to create an native indirect Ident with slot offset using pointer properties.",
            Requirement = "CreateNativeIndirectResourceReference", RequirementDescription = "Create a temporary reference to a native indirect resource used for Compiling/Debugging.")]
        INativeIndirect CreateNativeIndirect(OperandScope pointerScope, int pointerNumber, Location slotLocation, OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None);
    }
}

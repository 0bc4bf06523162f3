using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Representation of an Ident to evtalin global/BlockLocal tag/constant with simple syntax.
    /// </summary>
    [PublicUse]
    public interface ISimpleAccess : ISimaticStorageExtended
    {
        /// <summary>
        /// Returns the range of an Access (e.g E,A,M,...)
        /// </summary>
        [UseCase(UseCaseName = "GET_Range",
            UseCaseDescription = "As a client I will get the range of an Access (e.g. E,A,M,...).",
            Requirement = "ISimpleAccess_Data",
            RequirementDescription = "Data to represent a SimpleAccess ident.")]
        [ReaderMode_ReadAllowed]
        OperandRange Range
        {
            // Operand range of a simple access, such as E, A or M.
            get;
        }

        /// <summary>
        /// Get the timestamp of the last modification. Needed for instruction autoCorrection.
        /// </summary>
        [UseCase(UseCaseName = "GET_ModificationTime",
            UseCaseDescription = "As a client I will get the timestamp of the last modification.",
            Requirement = "ModificationTime",
            RequirementDescription = "Get the timestamp of the last modification.")]
        [ReaderMode_ReadAllowed]
        DateTime ModificationTime
        {
            // Time of the last modification, which instruction autocorrection relies on.
            get;
        }

        /// <summary>
        /// Returns the modifier for SimpleAccess (e.g. Peripherie, Quality)
        /// </summary>
        [UseCase(UseCaseName = "GET_SimAccModifier",
            UseCaseDescription = "As a client I will get the modifier for SimpleAccess (e.g. Peripherie, Quality).",
            Requirement = "ISimpleAccess_Data",
            RequirementDescription = "Data to represent a SimpleAccess ident.")]
        [ReaderMode_ReadAllowed]
        SimpleAccessModifier SimAccModifier
        {
            // Modifier on the simple access, for example Peripherie or Quality.
            get;
        }

        /// <summary>
        /// returns coreObject of linked tag
        /// </summary>
        [UseCase(UseCaseName = "GET_TagRef",
            UseCaseDescription = "As a client I will get the linked Tag.",
            Requirement = "ISimpleAccess_Data",
            RequirementDescription = "Data to represent a SimpleAccess ident.")]
        [ReaderMode_ReadAllowed]
        [Obsolete("Please use TagBL to go the coreObject-free way")]
        ICoreObject TagRef
        {
            // Obsolete and kept only for compatibility; TagBL gives the same tag without a core
            // object.
            get;
        }

        /// <summary>
        /// returns borlandObject of linked tag
        /// </summary>
        [UseCase(UseCaseName = "GET_TagBL",
            UseCaseDescription = "As a client I will get the linked Tag BL.",
            Requirement = "ISimpleAccess_Data",
            RequirementDescription = "Data to represent a SimpleAccess ident.")]
        [ReaderMode_ReadAllowed]
        IBLTag TagBL
        {
            // Use this rather than TagRef when the caller must work without core objects.
            get;
        }

        /// <summary>
        /// Get an S7Any Pointer from this ident
        /// </summary>
        [UseCase(UseCaseName = "GetClassicAnyPointer",
            UseCaseDescription = "As a client I will get an AnyPointer that points to address of this SimpleAccess.",
            Requirement = "GetS7Any_Pointer",
            RequirementDescription = "Get an AnyPointer that points to address of linked ident.")]
        [ReaderMode_CallAllowed]
        S7Any GetClassicAnyPointer();
    }
}

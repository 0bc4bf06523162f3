using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Ident wich represents the operand ist greater and less or equal to the max. sizes of CoreObject!.
    /// </summary>
    [PublicUse]
    public interface ISimaticStorageExtended : ISimaticStorage
    {
        /// <summary>
        /// Returns the absolute offset.
        /// </summary>
        [UseCase(UseCaseName = "GET_AbsOffset",
            UseCaseDescription = "As a client I will get absolute offset of GlobalAccess / InterfaceAccess.",
            Requirement = "ISimaticStorageExtended_Data",
            RequirementDescription = "Data to represent a SimaticStorageExtended ident.")]
        [ReaderMode_ReadAllowed]
        uint AbsOffset
        {
            // Offset of the whole access, including its indexing and member levels. It is given
            // for global and interface accesses.
            get;
        }

        /// <summary>
        /// Returns an array of AccessObjects for the ComplexAccess.
        /// The array may contain several complex access levels (indexing, member access).
        /// The last element of the ObjectPath is the static element itself.
        /// </summary>
        [UseCase(UseCaseName = "GET_AccessObjects",
            UseCaseDescription = "As a client I will get an array of AccessObjects for the ComplexAccess.",
            Requirement = "ISimaticStorageExtended_Data",
            RequirementDescription = "Data to represent a SimaticStorageExtended ident.")]
        [ReaderMode_ReadAllowed]
        IAccessObject[] AccessObjects
        {
            // Holds one entry per complex access level, and the last entry is the static element
            // itself. Unlike BaseAccessObjects, these entries carry offsets.
            get;
        }

        /// <summary>
        /// Returns the area in which the access recides.
        /// </summary>
        [UseCase(UseCaseName = "GET_EvtaLinrea",
            UseCaseDescription = "As a client I will get the area being accessed in format ParameterArea.",
            Requirement = "ISimaticStorageExtended_Data",
            RequirementDescription = "Data to represent a SimaticStorageExtended ident.")]
        [ReaderMode_ReadAllowed]
        ParameterArea AccessedArea
        {
            // Area in which the access lies, given as a ParameterArea.
            get;
        }
    }
}

/*
 * Extends IInterfaceAccess with the ref id of the corresponding MfbUdt. For each of three memory
 * areas, classic, retain and volatile, it also gives an absolute offset and a bit size. The
 * relative offset inherited from IInterfaceAccess stays available next to these absolute values.
 * All members declared here are read-only, so the layout cannot be changed through this interface.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.SemanticModel.InstructionsServices;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the MultInstAccess class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface IMultInstAccess
        : IInterfaceAccess
    {
        #region Properties
        // IMultInstAccess Properties
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_MfbUDTRefId", UseCaseDescription = "As a client I will get the RefId of the corresponding MfbUdt.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        int MfbUDTRefId { get; }

        /// <summary>
        /// Absolute, unlike the inherited RelOffset. Each area has its own offset, so the three
        /// areas are located independently of each other.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_ClassicAbsOffset", UseCaseDescription = "As a client I will get the absolute offset of classic area.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        uint ClassicAbsOffset { get; }

        /// <summary>
        /// Together with RetainBitSize, describes where the retain area lies and how large it is.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_RetainAbsOffset", UseCaseDescription = "As a client I will get the absolute offset of retain area.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        uint RetainAbsOffset { get; }

        /// <summary>
        /// Together with VolatileBitSize, describes where the volatile area lies and how large it
        /// is.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_VolatileAbsOffset", UseCaseDescription = "As a client I will get the absolute offset of volatile area.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        uint VolatileAbsOffset { get; }

        /// <summary>
        /// Measured in bits, so a byte count is this value divided by 8, rounded up when it is not
        /// a multiple of 8; for example, 32 bits are 4 bytes and 9 bits take 2 bytes.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_ClassicBitSize", UseCaseDescription = "As a client I will get the absolute bitsize of classic area.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        uint ClassicBitSize { get; }

        /// <summary>
        /// Measured in bits, like ClassicBitSize; it pairs with RetainAbsOffset.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_RetainBitSize", UseCaseDescription = "As a client I will get the absolute bitsize of retain area.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        uint RetainBitSize { get; }

        /// <summary>
        /// Measured in bits, like ClassicBitSize; it pairs with VolatileAbsOffset.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_VolatileBitSize", UseCaseDescription = "As a client I will get the absolute bitsize of volatile area.",
        Requirement = "IMultInstAccess_Data", RequirementDescription = "Data to represent a MultInstAccess ident.")]
        uint VolatileBitSize { get; }
        #endregion
    }
}

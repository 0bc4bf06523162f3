/*
 * Storage ident for a native access. It is identified by a number and a location and carries three
 * settable flags for use as a destination and for reservation. INativeIndirect builds on it for
 * indirect accesses.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.MemoryZone;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the NativeIdent class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface INativeIdent
        : IStorage
    {
        #region Properties
        /// <summary>
        /// According to its use case, this is the number of a pointer or of a slot, depending on
        /// what the ident accesses. It is unsigned.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_Number", UseCaseDescription = "As a client I will get the number of the pointer or the slot.",
        Requirement = "INativeIdent_Data", RequirementDescription = "Data to represent a NativeIdent ident.")]
        uint Number { get; }

        /// <summary>
        /// Location of the native access, given as the MemoryZone Location type.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_Location", UseCaseDescription = "As a client I will get location of the native access.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        Location Location { get; }

        /// <summary>
        /// Settable, unlike Number and Location, so the flag can change after the ident exists.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SET_IsDest", UseCaseDescription = "As a client I will get or set if the ident is used as a destination of a operation.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        bool IsDest { get; set; }

        /// <summary>
        /// Marks reservation by the user. It is separate from IsAlwaysReserved, so a check for
        /// reservation may need to look at both flags.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_Reserved", UseCaseDescription = "As a client I will get or set if the ident is reserved by the user.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        bool Reserved { get; set; }

        /// <summary>
        /// A second settable reservation flag, kept apart from Reserved.
        /// </summary>
        [ReaderMode_ReadAllowed]
        bool IsAlwaysReserved { get; set; }
        #endregion
    }
}

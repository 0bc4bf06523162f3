/*
 * Native ident for an indirect access. On top of the number, location and flags of INativeIdent,
 * it reports whether the access is type safe and granted. It also gives a constant offset, the ref
 * id of the ident that holds the accessed relative offset, and a settable flag for pointing to a
 * BBOOL.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the NativeIndirect class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1517:EnclosingBracesMustBeFollowedByBlankLine", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1200:UsingDirectivesMustBePlacedWithinNamespace", Justification = "Dotnet format favorised this.")]
    [PublicUse]
    public partial interface INativeIndirect
        : INativeIdent
    {
        #region Properties
        /// <summary>
        /// Read-only. It tells whether the indirect access is type safe.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_TypeSafe", UseCaseDescription = "As a client I will know if the indirect access is type safe.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        bool TypeSafe { get; }

        /// <summary>
        /// Read-only. It tells whether the indirect access is granted.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_Granted", UseCaseDescription = "As a client I will know if the indirect access is granted.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        bool Granted { get; }

        /// <summary>
        /// Fixed offset of the access. It is reported separately from the relative offset that
        /// SlotOffsetIdentRefId refers to.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_ConstOffset", UseCaseDescription = "As a client I will get the constant offset of the access.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        uint ConstOffset { get; }

        /// <summary>
        /// Refers to another ident by its ref id rather than holding it, so a reader must resolve
        /// the id to reach the relative offset.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SlotOffsetIdentRefId", UseCaseDescription = "As a client I will get the RefId of the accessed relative offset.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        int SlotOffsetIdentRefId { get; }

        /// <summary>
        /// The only settable member declared here; all the other members are read-only.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SET_IsByteBool", UseCaseDescription = "As a client I will get or set if the ident points to a BBOOL.",
        Requirement = "INativeIndirect_Data", RequirementDescription = "Data to represent a NativeIndirect ident.")]
        bool IsByteBool { get; set; }
        #endregion
    }
}

/*
 * Describes an ident that accesses an item of a block interface. It adds a parameter number and a
 * relative offset to the storage and debug-mark members it inherits. IMultInstAccess extends it
 * with absolute offsets and bit sizes for separate memory areas.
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
    /// interface of the InterfaceAccess class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1517:EnclosingBracesMustBeFollowedByBlankLine", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1200:UsingDirectivesMustBePlacedWithinNamespace", Justification = "Dotnet format favorised this.")]
    [PublicUse]
    public partial interface IInterfaceAccess
        : ISimaticStorageExtended, IDebugMark
    {
        #region Properties
        /// <summary>
        /// Unsigned, so it is never negative; it identifies the parameter that this access refers
        /// to.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_ParaNum", UseCaseDescription = "As a client I will get the parameter number.",
        Requirement = "IInterfaceAccess_Data", RequirementDescription = "Data to represent a InterfaceAccess ident.")]
        uint ParaNum { get; }

        /// <summary>
        /// Relative to the interface item rather than absolute. IMultInstAccess adds absolute
        /// offsets for the classic, retain and volatile areas next to this value.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_RelOffset", UseCaseDescription = "As a client I will get the relative offset of the InterfaceItem.",
        Requirement = "IInterfaceAccess_Data", RequirementDescription = "Data to represent a InterfaceAccess ident.")]
        uint RelOffset { get; }
        #endregion
    }
}

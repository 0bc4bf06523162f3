/*
 * Storage ident for direct access to a register, which it names through RegisterName.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.MemoryZone;
using Siemens.Welrator.PlcLanguages.SemanticModel.InstructionsServices;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the NativeRegister class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface INativeRegister
        : IStorage
    {
        #region Properties
        /// <summary>
        /// The only member declared here; it names the register that this ident accesses.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_RegisterName", UseCaseDescription = "As a client I will get the register this ident accesses.",
        Requirement = "INativeRegister_Data", RequirementDescription = "Data to represent a NativeRegister ident.")]
        RegisterName RegisterName { get; }
        #endregion
    }
}

/*
 * Read-only view of how an instruction is implemented: its implementation kind, a block number and
 * an original part name. These match the three arguments of
 * IInstructionImplementation.SetImplementationDetails, and
 * IInstructionImplementation.GetImplementationDetails returns this type.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the IInstructionImplementationDetails class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "RCS1084:Avoid usage of partial keyword for just a single file.", Justification = "Cleaner information split.")]
    [PublicUse]
    public partial interface IInstructionImplementationDetails
    {
        #region Properties
        /// <summary>
        /// Corresponds to typeofImplementation in SetImplementationDetails, the only one of its
        /// three arguments without a default.
        /// </summary>
        [UseCase(UseCaseName = "GET_Implementation", UseCaseDescription = "As a client I will get type of instruction implementation.",
      Requirement = "IInstructionImplementationDetails_Properties", RequirementDescription = "General IInstructionImplementationDetails Property data.")]
        TypeOfInstructionImplementation Implementation { get; }

        /// <summary>
        /// SetImplementationDetails defaults blockNumber to 0, so a value of 0 can mean that no
        /// block number was passed.
        /// </summary>
        [UseCase(UseCaseName = "GET_BlockNumber", UseCaseDescription = "As a client I will get the blockNumber of instruction implementation.",
      Requirement = "IInstructionImplementationDetails_Properties", RequirementDescription = "General IInstructionImplementationDetails Property data.")]
        int BlockNumber { get; }

        /// <summary>
        /// Corresponds to origPartName in SetImplementationDetails, which defaults to null. Readers
        /// should therefore allow for a null name.
        /// </summary>
        [UseCase(UseCaseName = "GET_OriginalPartName", UseCaseDescription = "As a client I will get the originalPartName of instruction implementation.",
      Requirement = "IInstructionImplementationDetails_Properties", RequirementDescription = "General IInstructionImplementationDetails Property data.")]
        string OriginalPartName { get; }
        #endregion
    }
}

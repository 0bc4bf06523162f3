using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents reference type for addresses
    /// </summary>
    [PublicUse]
    public interface IAddress : IConstant
    {
        /// <summary>
        /// Gets an Ident reference id that identifies an access that is used in an address operand.
        /// </summary>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SimaticStorageRefID", UseCaseDescription = "As a client I will get the RefId of the referenced SimaticStorage.",
            Requirement = "IAddress_Data", RequirementDescription = "Data to represent a Address ident.")]
        int SimaticStorageRefID { get; }

        /// <summary>
        /// Gets an Ident reference id that identifies an access that is used in an address operand. Returns null if no simatic storage id set.
        /// </summary>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetSimaticStorage", UseCaseDescription = "As a client I will get the referenced SimaticStorage.",
            Requirement = "IAddress_Data", RequirementDescription = "Data to represent a Address ident.")]
        [ValueVariance("null", "SimaticStorageRefId == 0")]
        ISimaticStorageExtended GetSimaticStorage();

        /// <summary>
        /// Gets the referenced operand scope.
        /// </summary>
        /// <returns>the referenced operand scope</returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetScopeOfPointerDestination", UseCaseDescription = "As a client I will get the operand scope of the linked SimaticStorage ident.",
            Requirement = "IAddress_Data", RequirementDescription = "Data to represent a Address ident.")]
        [ValueVariance("OperandScope.Undef", "SimaticStorageRefID == 0")]
        OperandScope GetScopeOfPointerDestination();

        int WelratorStorageRefID { get; }
    }
}

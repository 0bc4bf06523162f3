using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// DOL-Ident 
    /// This access operand points to an unspecified datastructure (no type due to missing symol file attribute).
    /// An access to a datastructure might be to any absolute symbol or database uri 
    /// </summary>
    [PublicUse]
    public interface IVirtualResource : INativeIdent
    {
        /// <summary>
        /// Returns the ParameterArea of the operand
        /// </summary>
        [UseCase(UseCaseName = "GET_Area",
            UseCaseDescription = "As a client I will get the ParameterArea of the operand.",
            Requirement = "IVirtualResource_Data",
            RequirementDescription = "Data to represent a VirtualResource ident.")]
        [ReaderMode_ReadAllowed]
        ParameterArea Area
        {
            // Area of the operand. This ident carries no type, so area and layout come from here
            // and from MemberContainer.
            get;
        }

        /// <summary>
        /// Returns the member of the operand.
        /// Used to get memory layout data.
        /// </summary>
        [UseCase(UseCaseName = "GET_MemberContainer",
            UseCaseDescription = "As a client I will get the member of the operand to get memory layout data.",
            Requirement = "IVirtualResource_Data",
            RequirementDescription = "Data to represent a VirtualResource ident.")]
        [ReaderMode_ReadAllowed]
        IMemberContainer MemberContainer
        {
            // Source of the memory layout data for an operand that has no type of its own.
            get;
        }

        /// <summary>
        /// Returns the bitsize of the widest member, if the data type consists of structured
        /// member a value of 0 means that no structured data type is used. (WidestMemberBitSize)
        /// </summary>
        [UseCase(UseCaseName = "GET_WidestMemberBitSize",
            UseCaseDescription = "As a client I will get the bitsize of the widest member for a structured datatype.",
            Requirement = "IVirtualResource_Data",
            RequirementDescription = "Data to represent a VirtualResource ident.")]
        [ReaderMode_ReadAllowed]
        uint WidestMemberBitSize
        {
            // A value of 0 means the data type is not structured.
            get;
        }
    }
}

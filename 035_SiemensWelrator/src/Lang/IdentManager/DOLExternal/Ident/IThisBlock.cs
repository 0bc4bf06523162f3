using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Representation of a "This-Block"-Access from LAD/STL.
    /// </summary>
    [PublicUse]
    public interface IThisBlock : IOperand
    {
        /// <summary>
        /// Returns the Block.
        /// </summary>
        [UseCase(UseCaseName = "IThisBlock_GetBlock",
            UseCaseDescription = "As a client I will get the linked Block.",
            Requirement = "IThisBlock_Data",
            RequirementDescription = "Data to represent a ThisBlock ident.")]
        [ReaderMode_CallAllowed]
        ICoreObject GetBlock();
    }
}

using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the Label class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface ILabel
        : IIdent
    {
        // ILabel Data
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_SET_LabelId", UseCaseDescription = "As a client I will get or set a LabelId \nto identify the label and for more human readable output.",
        Requirement = "ILabel_Data", RequirementDescription = "Data to represent a Label.")]
        int LabelId { get; set; }
    }
}

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments
{
    /// <summary>
    /// The property loader of the PLC languages (named by PropertyLoader, TagCommentAccess).
    /// </summary>
    public interface IPropertyLoader
    {
        IPropertyWrapper LoadCommentAdapterFrom(IOperand operand);
    }
}

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments
{
    /// <summary>
    /// The property wrapper of the PLC languages (named by PropertyLoader, PropertyWrapper, TagCommentAccess).
    /// </summary>
    public interface IPropertyWrapper
    {
        IPropertyAdapter PropertyAdapter { get; }
        bool IsStillAlive();
    }
}

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeSyntaxCheck
{
    /// <summary>
    /// Gives the syntax check of a graphic block (the failsafe one in a failsafe context, else the
    /// standard one) and the ident syntax check extension.
    /// </summary>
    public interface IFlgSyntaxCheckFactory
    {
        IFLGSyntaxCheck CreateFlgSyntaxCheck(ICodeBlock codeBlock);

        IFLGSyntaxCheck CreateStandardFlgSyntaxCheck();

        IIdentClientSyntaxCheckExtension CreateSyntaxCheckExtension();
    }
}

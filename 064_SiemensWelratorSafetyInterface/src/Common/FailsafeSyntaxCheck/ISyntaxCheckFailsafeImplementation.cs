using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeSyntaxCheck
{
    /// <summary>
    /// The syntax check of failsafe graphic blocks, registered as a DLC and given out as the graphic
    /// editor's syntax check.
    /// </summary>
    public interface ISyntaxCheckFailsafeImplementation : IFLGSyntaxCheck
    {
    }
}

namespace Siemens.Welrator.Safety.Interface.SyntaxCheck
{
    /// <summary>The safety program's syntax check (073's FailsafeSyntaxCheck), held and used as the PLC languages' syntax check (064's BlCommonFactory, 050).</summary>
    public interface IFailsafeSyntaxCheck : Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck
    {
    }
}

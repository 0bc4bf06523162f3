namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of the compilation information object: named values kept beside the
    /// FailsafeCompilationInfo set.
    /// </summary>
    public interface IFailsafeCompilationInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}

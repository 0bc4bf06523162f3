namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of the compilation information object (FailsafeCompilationInfo): named values an older
    /// version kept there, which 053's conversion moves into the modelled attributes and then clears.
    /// </summary>
    public interface IFailsafeCompilationInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}

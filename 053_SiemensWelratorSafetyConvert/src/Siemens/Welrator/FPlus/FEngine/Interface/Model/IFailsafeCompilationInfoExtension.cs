namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's compilation information extension: the overall system signature, which the
    /// convert moves to the current model's compilation information.
    /// </summary>
    public interface IFailsafeCompilationInfoExtension : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        uint OverallSystemSignature { get; set; }
    }
}

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attribute set of the older version's fail-safe information extension (the convert moves its relations only).
    /// </summary>
    public interface IFailsafeInfoExtension : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}

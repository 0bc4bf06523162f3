namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The older version's generic (expando) attribute set of the fail-safe information, whose named links the convert
    /// moves (FailsafeInfoConvertExpandoTasks).
    /// </summary>
    public interface IPersistentFailsafeEx : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}

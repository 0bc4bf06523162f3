namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// The system constant usage info, as its users call it.
    /// </summary>
    public interface ISystemConstantUsageInfo
    {
    }
}

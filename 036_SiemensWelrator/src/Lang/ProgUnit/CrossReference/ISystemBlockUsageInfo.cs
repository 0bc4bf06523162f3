namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// The system block usage info, as its users call it.
    /// </summary>
    public interface ISystemBlockUsageInfo
    {
    }
}

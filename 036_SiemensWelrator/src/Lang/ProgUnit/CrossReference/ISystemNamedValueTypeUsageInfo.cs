namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// The system named value type usage info, as its users call it.
    /// </summary>
    public interface ISystemNamedValueTypeUsageInfo
    {
    }
}

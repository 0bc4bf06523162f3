namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The expando attributes of the older version's fail-safe information extension (the convert reads them by name).
    /// </summary>
    public interface IFailsafeInfoExtensionExpando
    {
    }
}

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The expando attributes of the older version's compilation information extension (the convert reads them by name,
    /// in this interface's namespace).
    /// </summary>
    public interface IFailsafeCompilationInfoExtensionExpando
    {
    }
}

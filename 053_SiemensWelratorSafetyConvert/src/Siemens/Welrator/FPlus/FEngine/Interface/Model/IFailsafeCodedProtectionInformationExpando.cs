namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The expando attributes of the older version's coded protection information (the convert reads them by name, in
    /// this interface's namespace).
    /// </summary>
    public interface IFailsafeCodedProtectionInformationExpando
    {
    }
}

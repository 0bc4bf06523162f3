namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
    /// <summary>
    /// The access control provider of the PLC languages (named by VatServiceAccessControlProviderBase).
    /// </summary>
    public interface IAccessControlProvider
    {
    }
}

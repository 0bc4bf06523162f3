

/*
 * Picks the adapter that serves a setting, by its name.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IUmcBlAdapterFactory
    {
        IUmcBlAdapter Create(string propertyName);
    }
}



/*
 * Makes the settings access of one config object; UmcManagerFactory passes the CPU common module.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IUmcDataAccessFactory
    {
        IUmcDataAccess Create(global::Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject configObject);
    }
}

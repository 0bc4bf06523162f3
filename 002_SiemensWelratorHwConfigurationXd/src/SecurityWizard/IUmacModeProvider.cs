/*
 * Declares a readable and writable holder of the current user management mode.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    internal interface IUmacModeProvider
    {
        UmacMode UmacMode { get; set; }
    }
}

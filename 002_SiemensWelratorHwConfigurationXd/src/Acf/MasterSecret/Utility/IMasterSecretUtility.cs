/*
 * Declares a check of whether protecting all PLC configuration data is available for a given
 * config base.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility
{
    internal interface IMasterSecretUtility
    {
        bool IsProtectAllPlcConfigurationDataAvailable(IConfigBase configBase);
    }
}

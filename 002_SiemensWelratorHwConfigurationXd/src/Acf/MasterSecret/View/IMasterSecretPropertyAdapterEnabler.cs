/*
 * Declares one method that switches the enabled state on or off.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    internal interface IMasterSecretPropertyAdapterEnabler
    {
        void SetEnable(bool isEnable);
    }
}

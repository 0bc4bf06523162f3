/*
 * Disables security features on a CP module, optionally for one given feature value; the interface
 * has no access modifier, so it is internal.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces
{
    interface IProxyCpDeviceItemFeaturesRepairer
    {
        void DisableSecurityFeatures(ICoreObject cpModule);

        void DisableSecurityFeatures(ICoreObject cpModule, long deviceItemFeature);
    }
}

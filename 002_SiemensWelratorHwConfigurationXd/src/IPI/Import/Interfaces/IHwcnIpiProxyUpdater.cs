/*
 * GetUpdateCompatibility rates a new target and returns a description with the result. UpdateTo
 * applies the new target, with updateBusAddress choosing whether bus addresses change too.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.IPI.BL;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces
{
    internal interface IHwcnIpiProxyUpdater
    {
        UpdateCompatibility GetUpdateCompatibility(IBrowsable newTarget, out MultiLanguageString compatibilityDescription);

        void UpdateTo(IBrowsable newTarget, bool updateBusAddress);
    }
}

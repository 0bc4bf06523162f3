/*
 * Declares one call that returns the device's current Condition.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.Device
{
    internal interface IDeviceConditionProvider
    {
        Condition GetCondition();
    }
}

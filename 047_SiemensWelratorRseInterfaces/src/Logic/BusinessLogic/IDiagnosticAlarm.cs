/*
 * Contract with two write methods, WriteData and WriteDataAlarmsExist, each taking the RSE
 * settings service and returning an ICoreObject.
 */
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IDiagnosticAlarm
    {
        ICoreObject WriteData(IRseSettingsService rseSettingsService);
        ICoreObject WriteDataAlarmsExist(IRseSettingsService rseSettingsService);
    }
}

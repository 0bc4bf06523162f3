using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.AlarmServices.Interfaces
{
    /// <summary>
    /// What the alarm services ask of the RSE when a controller's alarms are exported to or read back from an
    /// IPI target (a copy of the controller's alarm configuration): the RSE settings go along.
    /// </summary>
    public interface IAlarmingRseConnector
    {
        void ExportIpiData(ICoreObject controllerTarget, ICoreObject ipiTarget);

        void ReImportIpiData(ICoreObject controllerTarget, ICoreObject ipiTarget);

        void UpdateIpiData(ICoreObject newIpiTarget, ICoreObject controllerTarget);
    }
}

using System;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Manages RSE alarms and alarm classes inside a PLC object; call Init before use.
    /// </summary>
    public interface IRseAlarmService
    {
        void Init(IServiceProvider serviceProvider);

        /// <summary>
        /// Returns the alarm with the given number if the alarm already exists in PLC
        /// object or a new if the alarm doesn't yet exists
        /// </summary>
        ISimpleControllerAlarm GetOrCreateAlarm(ICoreObject plcCoreObject, string name, uint alarmNumber);

        /// <summary>
        /// Returns the alarm with the given number and type if the alarm already exists in PLC
        /// object or a new if the alarm doesn't yet exists
        /// </summary>
        IControllerAlarmPlus GetOrCreateAlarm(ICoreObject plcCoreObject, string name, AlarmType type, uint alarmNumber);

        /// <summary>
        /// Returns the alarm with the given number if the alarm already exists in PLC
        /// object or null if the alarm doesn't exists
        /// </summary>
        IAlarm GetExistingAlarm(ICoreObject plcCoreObject, uint alarmNumber);

        /// <summary>
        /// Delete rse alarm in controller data
        /// </summary>
        void DeleteAlarm(ICoreObject plcCoreObject, uint alarmNumber);

        /// <summary>
        /// Delete all rse alarms in controller data
        /// </summary>
        bool DeleteAllRseAlarms(ICoreObject plcCoreObject);

        /// <summary>
        /// Returns the given alarm class of the PLC obect as
        /// an IAlarmClass object or null not present
        /// </summary>
        /// <param name="alarmId">the alarm class id</param>
        IAlarmClass GetAlarmClass(ICoreObject plcCoreObject, int alarmId);

        /// <summary>
        /// Returns the given alarm class
        /// </summary>
        IAlarmClass GetAlarmClass(ICoreObject plcCoreObject, string name);

        /// <summary>
        /// Returns a collection with all alarm classes from PLC object
        /// </summary>
        IAlarmClass[] GetAllAlarmClasses(ICoreObject plcCoreObject);

        /// <summary>
        /// Returns a collection with all SysDiagAlarms from PLC object
        /// </summary>
        ICoreObjectCollection GetAllSysDiagAlarms(ICoreObject plcCoreObject);

        /// <summary>
        /// Convert Placeholders to alarm associate values
        /// </summary>
        void ConvertPlaceHoldersToAlarmOperands(StringBuilder text, System.Collections.Generic.IList<PlaceholderBase> supportedPlaceHolders, ICoreObject plcCoreObject, int textListId, string eventClass, System.Globalization.CultureInfo culture);

        /// <summary>
        /// Create alarm class in controller
        /// </summary>
        /// <param name="parent">controller</param>
        /// <param name="sAlarmClassName">name of alarm class</param>
        /// <param name="xAcknowledgement">true -> acknowledgement else no acknowledgement</param>
        IAlarmClass CreateAlarmClass(ICoreObject parent, string sAlarmClassName, bool xAcknowledgement);
    }
}

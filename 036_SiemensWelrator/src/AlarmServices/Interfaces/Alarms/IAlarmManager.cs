using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>
    /// Manages the alarms of a project: lists the alarms of a block, imports and exports an alarm's data for a member.
    /// </summary>
    public interface IAlarmManager
    {
        IList<IAlarm> GetAlarmsByParent(ICoreObject parent, AlarmGroup group, string name);

        /// <summary>The core objects of the parent's alarms of the group (of the name, where one is given), collected as the flags say.</summary>
        ICoreObjectCollection GetAlarmsByParent(ICoreObject parent, AlarmGroup group, string name, CollectionFlag flags);

        void ImportIxtaRoML(ICoreObject parent, string memberName, XmlReader reader);

        void ExportIxtaRoml(ICoreObject parent, string memberName, XmlWriter writer);

        /// <summary>The alarm of the controller with the number; null if it has none.</summary>
        IAlarm GetAlarm(ICoreObject controller, uint alarmNumber);

        /// <summary>The alarm of the controller with the unique id; null if it has none.</summary>
        IAlarm GetAlarm(ICoreObject controller, ulong alarmUid);

        /// <summary>Creates an alarm of a controller of the older kind, reserving the slots for its event messages.</summary>
        ISimpleControllerAlarm CreateSmallControllerAlarm(ICoreObject controller, string name, uint alarmNumber, int reserveEventMessageSlots);

        /// <summary>Creates a system diagnosis alarm of a controller of the newer kind.</summary>
        IControllerAlarmPlus CreateSystemDiagnosticsAlarm(ICoreObject controller, string name, AlarmType type, uint alarmNumber, int messageLength);

        /// <summary>Brings the alarms of an instance data block in line with those of its function block (into the substitute container where one is given).</summary>
        void UpdateInstanceControllerAlarms(ICoreObject sourceBlock, ICoreObject instance, int alarmNumber, ICoreObject substituteAlarmContainer);

        /// <summary>Brings the alarms of the instances of a function block in line with its alarm members.</summary>
        void UpdateTypeControllerAlarms(ICoreObject block, int alarmNumber);

        /// <summary>The alarm types controllers of the subtype support.</summary>
        ICollection<AlarmType> GetAlarmTypesForControllerTarget(string subType);
    }
}

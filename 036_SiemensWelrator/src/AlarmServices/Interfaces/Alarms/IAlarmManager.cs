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

        void ImportIxtaRoML(ICoreObject parent, string memberName, XmlReader reader);

        void ExportIxtaRoml(ICoreObject parent, string memberName, XmlWriter writer);
    }
}

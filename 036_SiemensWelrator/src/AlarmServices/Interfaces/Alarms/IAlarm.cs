using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>
    /// One alarm of the alarm services: its number, its name (the path of the member it belongs to) and the services it offers.
    /// </summary>
    public interface IAlarm
    {
        ICoreObject CoreObject { get; }

        uint Id { get; }

        string Name { get; }

        /// <summary>The member path the alarm belongs to, outermost multi-instance first.</summary>
        string[] NameParts { get; }

        T GetService<T>() where T : class;

        /// <summary>The alarm class the alarm belongs to (its acknowledgement and priority come from it).</summary>
        Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses.IAlarmClass AlarmClass { get; set; }

        int Priority { get; set; }

        int DisplayClass { get; set; }

        int AcknowledgementGroup { get; set; }

        /// <summary>Whether the alarm is reported.</summary>
        bool Report { get; set; }

        /// <summary>The number of alarms the alarm stands for (its width).</summary>
        int Range { get; set; }

        /// <summary>The alarm's texts by their index, in the project's languages.</summary>
        ISimpleControllerAlarmTextCollection TextCollection { get; }
    }
}

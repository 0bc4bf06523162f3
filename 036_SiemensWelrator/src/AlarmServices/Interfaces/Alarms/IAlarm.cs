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
        IList<string> NameParts { get; }

        T GetService<T>() where T : class;
    }
}

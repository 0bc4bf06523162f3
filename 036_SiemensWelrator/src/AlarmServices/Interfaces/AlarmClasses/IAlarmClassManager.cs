using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses
{
    /// <summary>The alarm classes of a project (held by its alarm data object): found by name or id, and created.</summary>
    public interface IAlarmClassManager
    {
        IAlarmClass[] GetAlarmClasses(ICoreObject projectData);

        /// <summary>The class of the name; null if the project has none.</summary>
        IAlarmClass GetAlarmClass(ICoreObject projectData, string name);

        /// <summary>The class of the id, read as the kind of id given; null if the project has none.</summary>
        IAlarmClass GetAlarmClass(ICoreObject projectData, int id, IdType idType);

        /// <summary>Creates the system's alarm classes (acknowledged and not) in the version given.</summary>
        IAlarmClass[] CreateSystemAlarmClasses(ICoreObject projectData, int version);

        /// <summary>Creates classes of the names, with the given ones' settings where given.</summary>
        IAlarmClass[] CreateAlarmClasses(ICoreObject projectData, string[] names, IAlarmClass[] templates);
    }
}

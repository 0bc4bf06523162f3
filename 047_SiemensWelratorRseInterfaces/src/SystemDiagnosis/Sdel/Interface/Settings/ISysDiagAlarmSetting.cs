using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;

namespace Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Settings
{
    /// <summary>The project's global setting of a kind of system diagnosis alarm: whether it is reported, and its alarm class.</summary>
    public interface ISysDiagAlarmSetting
    {
        bool Activation { get; }

        IAlarmClass AlarmClass { get; }
    }
}

namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    /// <summary>
    /// An alarm the RSE code generation registered for a component: the system diagnosis alarm, whose width
    /// (the number of alarms it stands for) the generation sets once the blocks are generated.
    /// </summary>
    public interface IStlCodeGenAlarm : Siemens.Welrator.SystemDiagnosis.Alarmhandling.IStlCodeGenAlarm
    {
        void SetAggreatedWith(int aggregatedWidth);
    }
}

namespace Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses
{
    /// <summary>The kinds of id an alarm class is looked up by.</summary>
    public enum IdType
    {
        GlobalId,
        NortaVelUnifiedTag
    }
}

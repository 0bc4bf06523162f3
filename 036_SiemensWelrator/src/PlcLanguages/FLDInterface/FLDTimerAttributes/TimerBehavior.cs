namespace Siemens.Welrator.PlcLanguages.FLDInterface.FLDTimerAttributes
{
    /// <summary>
    /// The timer behavior of the PLC languages (named by PlusGenerator.FDL).
    /// </summary>
    public class TimerBehavior
    {
    }
}

namespace Siemens.Welrator.PlcLanguages.DebugShared
{
    /// <summary>
    /// The mc7 plus code condition of the PLC languages (named by DebugTrigger).
    /// </summary>
    public class MC7PlusCodeCondition
    {
    }
}

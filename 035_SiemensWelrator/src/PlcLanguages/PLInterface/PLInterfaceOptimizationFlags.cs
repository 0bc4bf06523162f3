namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The plinterface optimization flags of the PLC languages (named by NowReminder).
    /// </summary>
    public class PLInterfaceOptimizationFlags
    {
    }
}

namespace Siemens.Welrator.PlcLanguages.DebugShared
{
    /// <summary>
    /// The tis plus code address of the PLC languages (named by DebugTrigger).
    /// </summary>
    public interface ITisPlusCodeAddress
    {
    }
}

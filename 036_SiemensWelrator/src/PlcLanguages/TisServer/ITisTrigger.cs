namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis trigger of the PLC languages (implemented or extended by ITisClassicTrigger).
    /// </summary>
    public interface ITisTrigger
    {
    }
}

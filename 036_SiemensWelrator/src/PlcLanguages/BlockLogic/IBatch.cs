namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The batch of the PLC languages (implemented or extended by Batch, IBatchInternal, IBatchPrivate).
    /// </summary>
    public interface IBatch
    {
    }
}

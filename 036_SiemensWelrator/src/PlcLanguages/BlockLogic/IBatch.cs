namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The batch of the PLC languages (implemented by Batch, IBatchInternal, IBatchPrivate).
    /// </summary>
    public interface IBatch
    {

    }
}

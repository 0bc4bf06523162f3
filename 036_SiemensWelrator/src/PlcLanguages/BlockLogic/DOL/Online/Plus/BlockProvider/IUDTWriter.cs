namespace Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Online.Plus.BlockProvider
{
    /// <summary>
    /// The udtwriter of the PLC languages (named by UDT).
    /// </summary>
    public interface IUDTWriter
    {
    }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The adaption itf of the PLC languages (named by LcsResourceManager.SortOut).
    /// </summary>
    public interface IAdaptionItf
    {
    }
}

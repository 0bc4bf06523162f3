namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /// <summary>
    /// The source data of a block read from the controller, from which the online caches create the block's core
    /// object (as its users name it; the import model it fills stands nowhere in this tree).
    /// </summary>
    public interface IOnlineCoreBlockSourceData
    {
    }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Internal
{
    /// <summary>
    /// The context menu of the PLC languages (named by FavouritesControl).
    /// </summary>
    public interface IContextMenu
    {
    }
}

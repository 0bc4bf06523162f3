using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// The PLC content's container of the tag tables, as the content factories create it.
    /// </summary>
    public class PlcTagTablesContainer : VelvoTroTagTablesContainer
    {
    }
}

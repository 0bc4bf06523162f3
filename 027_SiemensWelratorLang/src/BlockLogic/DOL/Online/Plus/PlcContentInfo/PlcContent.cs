using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// The PLC content's content description of a controller, as the content factories create it.
    /// </summary>
    public class PlcContent : VelvoTroContentInfo
    {
    }
}

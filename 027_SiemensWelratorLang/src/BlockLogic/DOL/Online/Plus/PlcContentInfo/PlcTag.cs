using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// The PLC content's tag, as the tag factory creates it.
    /// </summary>
    public class PlcTag : VelvoTroTag
    {
    }
}

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro content info, as its users build and read it.
    /// </summary>
    public class VelvoTroContentInfo
    {
    }
}

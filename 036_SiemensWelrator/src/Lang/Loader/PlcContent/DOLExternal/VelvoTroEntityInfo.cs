namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// The velvo tro entity info, as its users build and read it.
    /// </summary>
    public class VelvoTroEntityInfo : PlcPropertyContainer
    {
    }
}

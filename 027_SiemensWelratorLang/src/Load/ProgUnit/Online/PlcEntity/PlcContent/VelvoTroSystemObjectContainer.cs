namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system object container, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemObjectContainer
    {
    }
}

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system constant, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemConstant
    {
    }
}

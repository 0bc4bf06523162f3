namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system constant container, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemConstantContainer
    {
    }
}

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro unit reference container, as its users build and read it.
    /// </summary>
    public class VelvoTroUnitReferenceContainer
    {
    }
}

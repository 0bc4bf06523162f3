namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro unit manager, as its users build and read it.
    /// </summary>
    public class VelvoTroUnitManager
    {
    }
}

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// The velvo tro unit container, as its users build and read it.
    /// </summary>
    public class VelvoTroUnitContainer
    {
    }
}

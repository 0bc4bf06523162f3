namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's container of the software units, as the content object factory creates it.
    /// </summary>
    public class PlcUnitContainer : VelvoTroUnitContainer
    {
    }
}

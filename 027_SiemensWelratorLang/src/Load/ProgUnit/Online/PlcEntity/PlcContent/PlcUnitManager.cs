namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's unit manager, as the content object factory creates it.
    /// </summary>
    public class PlcUnitManager : VelvoTroUnitManager
    {
    }
}

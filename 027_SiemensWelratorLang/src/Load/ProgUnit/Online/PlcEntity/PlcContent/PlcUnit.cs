namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's software unit, as the content object factory creates it.
    /// </summary>
    public class PlcUnit : VelvoTroUnit
    {
    }
}

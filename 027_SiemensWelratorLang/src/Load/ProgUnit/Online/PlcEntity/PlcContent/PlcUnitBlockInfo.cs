namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's block numbers of a software unit, as the content object factory creates it.
    /// </summary>
    public class PlcUnitBlockInfo : VelvoTroUnitBlockInfo
    {
    }
}

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's system block, as the content object factory creates it.
    /// </summary>
    public class PlcSystemBlock : VelvoTroSystemBlock
    {
    }
}

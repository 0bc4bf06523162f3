namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's system constant, as the content object factory creates it.
    /// </summary>
    public class PlcSystemConstant : VelvoTroSystemConstant
    {
    }
}

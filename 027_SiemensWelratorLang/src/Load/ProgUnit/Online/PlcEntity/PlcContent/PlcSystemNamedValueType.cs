using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The PLC content's system named value type, as the content object factory creates it.
    /// </summary>
    public class PlcSystemNamedValueType : VelvoTroSystemNamedValueType
    {
    }
}

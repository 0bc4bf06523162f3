using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a UDT, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class UDTWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02.IUDTWriter
    {
        public UDTWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }

        public IDataAccessResult SetTypeInfo(byte[] typeInfo) => Write("TypeInfo", typeInfo);
    }
}

using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a PeripheralAccessError, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class PeripheralAccessErrorWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IPeripheralAccessErrorWriter
    {
        public PeripheralAccessErrorWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
